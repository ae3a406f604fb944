namespace 꽫
{
    /// <summary>
    /// What a GarveLia call is authorized with: the agency key sent in its header.
    /// </summary>
    public class GarveLiaCredential
    {
        protected ChaveAutorizacao chave;

        public GarveLiaCredential(ChaveAutorizacao chave)
        {
            this.chave = chave;
        }

        public ChaveAutorizacao 꾈() => this.chave;
    }
}
