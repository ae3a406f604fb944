namespace Infraestrutura
{
    /// <summary>
    /// The service's own handler, added after the default one by ConfiguradorAtendimento. Written
    /// from its callers, which only create and add it.
    /// </summary>
    public class ManipuladorAtendimento : ManipuladorPadrao
    {
    }
}
