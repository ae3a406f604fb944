namespace 꽷
{
    /// <summary>
    /// A model company of the GarveLia integration: its code and agency key.
    /// </summary>
    public class EmpresaModeloGarveLia : 꽫.GarveLiaCredential
    {
        private readonly long codigo;

        public EmpresaModeloGarveLia(long codigo, 꽫.ChaveAutorizacao chave) : base(chave)
        {
            this.codigo = codigo;
        }

        public long 꼨() => this.codigo;
    }
}
