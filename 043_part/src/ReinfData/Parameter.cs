namespace Common
{
    /// <summary>One named value of a ParameterList.</summary>
    public class Parameter
    {
        public string Name { get; set; }

        public object Value { get; set; }
    }
}
