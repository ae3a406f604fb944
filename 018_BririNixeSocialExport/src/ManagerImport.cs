/*
 * Pairs a document string with a new import service instance; both are set on construction and can
 * be replaced later.
 */
using System.Xml;

namespace BririNix.eSocial.Export
{
    class ManagerImport
    {
        public BririNix.eSocial.Import.Xml.Services.ImportXmleSocialService SocialService
        {
            get;
            set;
        }

        public string Document { get; set; }

        /// <summary>
        /// Stores doc without checks, so a null or empty string is kept as given.
        /// </summary>
        public ManagerImport(string doc)
        {
            SocialService = new Import.Xml.Services.ImportXmleSocialService();

            Document = doc;
        }
    }
}
