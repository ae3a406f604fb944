/*
 * Loads the item list stored for a numeric code. The XML kept under gv.꼴꽫() plus the code is
 * parsed, logged through XmlEventLog, converted to JSON without its root element, and deserialized
 * into IntegrationXmlContent, whose 꼩꼳 is returned.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Newtonsoft.Json;
using gv = a.gv;

namespace 꽫
{
    public static class IntegrationXmlLoader
    {
        public static IList<IntegrationXmlItem> Load(int code)
        {
            string xml;
            if (IntegrationXmlStore.꽀(gv.꼴꽫() + code.ToString(), out xml))
            {
                var xDoc = new System.Xml.XmlDocument();
                xDoc.LoadXml(xml);
                XmlEventLog.꽀(gv.꼴꼻(), xDoc);
                string json = JsonConvert.SerializeXmlNode(xDoc.DocumentElement, Formatting.None, true);
                var retorno = Newtonsoft.Json.JsonConvert.DeserializeObject<IntegrationXmlContent>(json);
                return retorno.꼩꼳;
            }

            // When no XML is stored for the code, callers get null rather than an empty list.
            return null;
        }
    }
}
