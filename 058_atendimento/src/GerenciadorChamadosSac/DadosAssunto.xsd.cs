namespace GerenciadorChamadosSac
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DadosAssunto
    {

        private string codigoField;

        private string descricaoField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Codigo
        {
            get { return this.codigoField; }
            set { this.codigoField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Descricao
        {
            get { return this.descricaoField; }
            set { this.descricaoField = value; }
        }
    }
}
