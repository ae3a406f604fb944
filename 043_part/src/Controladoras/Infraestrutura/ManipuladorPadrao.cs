namespace Infraestrutura
{
    /// <summary>
    /// The default handler a configurator holds (ConfiguradorAtendimento adds it first). Written
    /// from its callers, which only create and add it.
    /// </summary>
    public class ManipuladorPadrao
    {
    }
}
