namespace TorreTro.mensageria
{
    /// <summary>The JSON body of a messenger call: its data (Dados), of the type the call carries.</summary>
    public class RetornoJson<T>
    {
        public T Dados { get; set; }
    }
}
