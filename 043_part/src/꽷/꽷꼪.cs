namespace 꽷
{
    /// <summary>
    /// A model company of the GarveLia integration: its code and agency key.
    /// </summary>
    public class 꽷꼪 : 꽫.꽫꽠
    {
        private readonly long codigo;

        public 꽷꼪(long codigo, 꽫.꽫꼽 chave) : base(chave)
        {
            this.codigo = codigo;
        }

        public long 꼨() => this.codigo;
    }
}
