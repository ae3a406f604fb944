namespace Rest
{
    /// <summary>One header of a HeaderCollection. Written from its callers (ApiClient).</summary>
    public class Header
    {
        private readonly string name;
        private readonly string value;

        public Header(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        public string Name()
        {
            return name;
        }

        public string Value()
        {
            return value;
        }
    }
}
