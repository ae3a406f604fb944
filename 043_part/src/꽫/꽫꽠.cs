namespace 꽫
{
    /// <summary>
    /// What a GarveLia call is authorized with: the agency key sent in its header.
    /// </summary>
    public class 꽫꽠
    {
        protected 꽫꼽 chave;

        public 꽫꽠(꽫꼽 chave)
        {
            this.chave = chave;
        }

        public 꽫꼽 꾈() => this.chave;
    }
}
