namespace 꽫
{
    /// <summary>
    /// An authorization value the integrations carry around (an account's token, a signature, a
    /// callback key): the text it was made from is what goes into the request headers.
    /// </summary>
    public class ChaveAutorizacao
    {
        private readonly string valor;

        public ChaveAutorizacao(string valor)
        {
            this.valor = valor;
        }

        public override string ToString()
        {
            return this.valor;
        }
    }
}
