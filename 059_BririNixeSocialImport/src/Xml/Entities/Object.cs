/*
 * Inside this namespace the name Object resolves to this class, not System.Object; the keyword
 * object still means System.Object.
 */
using System;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class Object
    {
        public Any_Element[] any_element { get; set; }

        public string _Id { get; set; }

        public string _MimeType { get; set; }

        public string _Encoding { get; set; }

        public string __text { get; set; }
    }
}
