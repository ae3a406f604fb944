/*
 * Wraps one string; with no JsonProperty, Json.NET binds it by property name.
 */
namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class InfoDecJud
    {
        public string nrProcJud { get; set; }
    }
}
