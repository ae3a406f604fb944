using System.Xml.Serialization;

namespace GerenciadorChamadosSac
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class Area
    {

        private string codigoField;

        private string nomeField;

        private string supervisorField;

        private string valueField;

        [System.Xml.Serialization.XmlAttributeAttribute("codigo")]
        public string Codigo
        {
            get => codigoField;
            set => codigoField = value;
        }

        [System.Xml.Serialization.XmlAttributeAttribute("nome")]
        public string Nome
        {
            get => nomeField;
            set => nomeField = value;
        }

        [System.Xml.Serialization.XmlAttributeAttribute("supervisor")]
        public string Supervisor
        {
            get => supervisorField;
            set => supervisorField = value;
        }

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value
        {
            get => valueField;
            set => valueField = value;
        }
    }
}
