/*
 * Five keys bound by property name alone, CBOCargo included; vrSalFx stays an unparsed string.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class InfoRegCtps
    {
        public string CBOCargo { get; set; }
        public string vrSalFx { get; set; }
        public string undSalFixo { get; set; }
        public string tpContr { get; set; }
        public string dtTerm { get; set; }
    }
}
