namespace 꽀
{
    /// <summary>One setting of a record sent as JSON: a column (key) and its value.</summary>
    public class ColunaValorJson
    {
        public string 꼾꾒;
        public string 꼾꽞;
    }
}
