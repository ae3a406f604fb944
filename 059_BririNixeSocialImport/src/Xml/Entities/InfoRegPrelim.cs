/*
 * DtAdm carries an explicit JsonProperty, while the other keys bind by their own lower-case
 * property names. infoRegCTPS nests an InfoRegCtps object.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class InfoRegPrelim
    {
        public string cpfTrab { get; set; }
        public string dtNascto { get; set; }
        [JsonProperty("dtAdm")]
        public string DtAdm { get; set; }
        public string matricula { get; set; }
        public string codCateg { get; set; }
        public string natAtividade { get; set; }
        public InfoRegCtps infoRegCTPS { get; set; }
    }
}
