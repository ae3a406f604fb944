namespace 꽫
{
    /// <summary>
    /// Written from its callers (꽫꽍.cs): one of an eSocial event's three value options, a
    /// number (꼻()) and its text (꼨()).
    /// </summary>
    public class OpcaoValorEvento
    {
        private readonly int valor;
        private readonly string texto;

        public OpcaoValorEvento()
            : this(0, string.Empty)
        {
        }

        public OpcaoValorEvento(int valor, string texto)
        {
            this.valor = valor;
            this.texto = texto;
        }

        public int 꼻()
        {
            return this.valor;
        }

        public string 꼨()
        {
            return this.texto;
        }
    }
}
