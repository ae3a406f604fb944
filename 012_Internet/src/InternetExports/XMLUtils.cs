/*
 * Loads XML text and returns the inner XML of the first node that matches the XPath given in
 * asPropriedade. Any failure, including no match, returns "-1".
 */
using System;
using System.Xml;

namespace InternetExports {
    public static class XmlUtils {
        public static string getValorXML(string asXML, string asPropriedade) {
            string retorno = "";
            try {
                XmlDocument xml = new XmlDocument();
                xml.LoadXml(asXML);
                return  (xml.SelectSingleNode(asPropriedade).InnerXml);
            } catch (Exception) {
                retorno = "-1";
            }
            return retorno;
        }
    }
}
