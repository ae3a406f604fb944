using atendimento;
using System.Collections.Generic;

namespace 꽀
{
    public class DicionarioEspeciais
    {
        private System.Collections.Generic.Dictionary<string, string> especiaisValor = new System.Collections.Generic.Dictionary<string, string>();
        private Language idiomaValor;
        private System.Collections.Generic.Dictionary<string, string> especiais
        {
            get
            {
                return this.especiaisValor;
            }
            set
            {
                this.especiaisValor = value;
            }
        }
        public Language Language
        {
            get
            {
                return this.idiomaValor;
            }
            set
            {
                this.idiomaValor = value;
            }
        }
        public DicionarioEspeciais(Language language)
        {
            this.Language = language;
            this.InicializarUmaVez();
        }
        private void InicializarUmaVez()
        {
            Language idioma = this.Language;
            if (idioma != Language.PT_BR)
            {
                return;
            }
            this.especiais = CaracteresEspeciais.Equivalentes();
        }
        public string getEquivalentFrom(string key)
        {
            string empty = string.Empty;
            if (this.especiais.ContainsKey(key))
            {
                this.especiais.TryGetValue(key, out empty);
            }
            return empty;
        }
        public string getEquivalentTo(string value)
        {
            string result = string.Empty;
            if (this.especiais.ContainsValue(value))
            {
                foreach (System.Collections.Generic.KeyValuePair<string, string> current in this.especiais)
                {
                    if (current.Value == value)
                    {
                        result = current.Key;
                    }
                }
            }
            return result;
        }
    }
}
