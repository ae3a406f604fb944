using System;
using Newtonsoft.Json;
using System.Xml;
using Newtonsoft.Json.Linq;


namespace atendimento.Solbenor
{
    /// <summary>
    /// Helpers that mark XML elements so that the Json.NET XML conversion writes them as JSON
    /// arrays, even when there is only one element.
    /// </summary>
    public static class JsonNET
    {
        private const string XmlNamespace = "http://james.newtonking.com/projects/json";

        /// <summary>
        /// Sets the JsonNET root namespace on the document element.
        /// </summary>
        /// <param name="xmlDocument">The XML document to add the namespace to.</param>
        private static void AddJsonNetRootAttribute(XmlDocument xmlDocument)
        {
            // The attribute is bound to the reserved xmlns namespace URI. Without it, the json
            // prefix would be undeclared in the output document.
            XmlAttribute jsonDataType = xmlDocument.CreateAttribute("xmlns", "json", "http://www.w3.org/2000/xmlns/");
            jsonDataType.Value = XmlNamespace;
            xmlDocument.DocumentElement.SetAttributeNode(jsonDataType);
        }

        /// <summary>
        /// Adds the JSON array attributes.
        /// </summary>
        /// <param name="xPath">The XPath selecting the elements containing the arrays.</param>
        /// <param name="xmlDocument">The XML document to change.</param>
        public static void AddJsonArrayAttributesForXPath(string xPath, XmlDocument xmlDocument)
        {
            // The root namespace is added on each call, so calling this twice just sets the same
            // attribute again.
            AddJsonNetRootAttribute(xmlDocument);

            var jsonObjects = xmlDocument.SelectNodes(xPath);

            foreach (var item in jsonObjects)
            {
                var jsonArray = item as XmlElement;

                if (jsonArray != null)
                {
                    // Json.NET reads json:Array="true" to emit the element as an array even with a
                    // single child. Nodes that are not elements are skipped.
                    XmlAttribute jsonNetArrayAttribute = xmlDocument.CreateAttribute("json", "Array", XmlNamespace);
                    jsonNetArrayAttribute.Value = "true";
                    jsonArray.SetAttributeNode(jsonNetArrayAttribute);
                }
            }
        }

    }
}
