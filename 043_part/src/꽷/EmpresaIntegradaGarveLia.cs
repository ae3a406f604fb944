namespace 꽷
{
    /// <summary>
    /// A company integrated with GarveLia: its code, its agency key and the token path the key is
    /// renewed from (GarveLiaToken) when GarveLia refuses it.
    /// </summary>
    public class EmpresaIntegradaGarveLia : 꽫.GarveLiaCredential
    {
        private readonly int codigo;
        private readonly string caminhoToken;
        private 꽫.ChaveAutorizacao chaveAnterior;

        public EmpresaIntegradaGarveLia(int codigo, string caminhoToken, 꽫.ChaveAutorizacao chave) : base(chave)
        {
            this.codigo = codigo;
            this.caminhoToken = caminhoToken;
        }

        public int 꽒() => this.codigo;

        public long 꼨() => this.codigo;

        public void 꼨(꽫.ChaveAutorizacao chaveAnterior) => this.chaveAnterior = chaveAnterior;

        /// <summary>
        /// Asks GarveLia for a new key; false (the old key kept) when it gives none.
        /// </summary>
        public bool 꼻()
        {
            string token;
            if (global::꽫.GarveLiaToken.TryGetAccessCode(this.caminhoToken, out token))
            {
                this.chave = new 꽫.ChaveAutorizacao(token);
                return true;
            }
            return false;
        }
    }
}
