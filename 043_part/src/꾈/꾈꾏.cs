namespace 꾈
{
    /// <summary>
    /// The pair of values ParameterWriter saves in one call.
    /// </summary>
    public class 꾈꾏
    {
        private readonly object primeiro;
        private readonly object segundo;

        public 꾈꾏(object primeiro, object segundo)
        {
            this.primeiro = primeiro;
            this.segundo = segundo;
        }

        public object 꽫() => this.primeiro;

        public object 꼻() => this.segundo;
    }
}
