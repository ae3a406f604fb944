/*
 * Binds the dtTermAfast key by property name alone, so renaming the property breaks the binding.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class FimAfastamento
    {
        public string dtTermAfast { get; set; }
    }
}
