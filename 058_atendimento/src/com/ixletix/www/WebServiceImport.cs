using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace atendimento.com.ixletix.www {
    /// <summary>
    /// Client of the Integra import web service (WebServiceImport.asmx), in the form of the
    /// generated proxy whose event delegates sit beside it: Import and ConfigFixedTables send one
    /// XML text each, authenticated by the AuthSoapHeader.
    /// </summary>
    [WebServiceBinding(Name = "WebServiceImportSoap", Namespace = "http://tempuri.org/")]
    public class WebServiceImport : SoapHttpClientProtocol {
        public AuthSoapHeader AuthSoapHeaderValue { get; set; }

        public WebServiceImport() {
            this.Url = global::atendimento.Properties.Settings.Default.Agente_comunicacao_com_ixletix_www_WebServiceImport;
        }

        [SoapHeader("AuthSoapHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/Import", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string Import(string xml) {
            return (string)this.Invoke("Import", new object[] { xml })[0];
        }

        [SoapHeader("AuthSoapHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/ConfigFixedTables", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string ConfigFixedTables(string xml) {
            return (string)this.Invoke("ConfigFixedTables", new object[] { xml })[0];
        }
    }

    [XmlRoot(Namespace = "http://tempuri.org/", IsNullable = false)]
    public class AuthSoapHeader : SoapHeader {
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    public class ImportCompletedEventArgs : AsyncCompletedEventArgs {
        internal ImportCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    public class ConfigFixedTablesCompletedEventArgs : AsyncCompletedEventArgs {
        internal ConfigFixedTablesCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
}
