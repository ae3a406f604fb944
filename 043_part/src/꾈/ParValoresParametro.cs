namespace 꾈
{
    /// <summary>
    /// The pair of values ParameterWriter saves in one call.
    /// </summary>
    public class ParValoresParametro
    {
        private readonly object primeiro;
        private readonly object segundo;

        public ParValoresParametro(object primeiro, object segundo)
        {
            this.primeiro = primeiro;
            this.segundo = segundo;
        }

        public object 꽫() => this.primeiro;

        public object 꼻() => this.segundo;
    }
}
