/*
 * Carries string fields plus an optional nested InfoDecJud. There are no JsonProperty attributes,
 * so Json.NET matches each JSON key to the property name as written here.
 */
namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class InfoEstatutario
    {
        public string tpPlanRP { get; set; }

        public string indTetoRGPS { get; set; }

        public string indAbonoPerm { get; set; }

        public string tpProv { get; set; }

        public string dtExercicio { get; set; }

        public string dtIniAbono { get; set; }

        public string indProvim { get; set; }

        public string dtNomeacao { get; set; }

        public string dtPosse { get; set; }

        public InfoDecJud infoDecJud { get; set; }
    }
}
