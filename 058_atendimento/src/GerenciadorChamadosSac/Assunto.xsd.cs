using System.Xml.Serialization;

namespace GerenciadorChamadosSac
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class Assunto
    {

        private string codigoField;

        private string valueField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Codigo
        {
            get => codigoField;
            set => codigoField = value;
        }

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value
        {
            get => valueField;
            set => valueField = value;
        }
    }
}
