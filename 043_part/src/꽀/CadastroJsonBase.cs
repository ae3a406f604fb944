namespace 꽀
{
    /// <summary>
    /// Base of the registration payloads sent as JSON (the company's and the establishment's data).
    /// </summary>
    public abstract class CadastroJsonBase
    {
    }
}
