namespace Threads.Config
{
    /// <summary>
    /// The schedule a MIDIS routine is created with (MidisExecucaoTarefa). Nothing in the checkout
    /// reads a value of it, so it has none of its own.
    /// </summary>
    public class TimerTarefaConfig
    {
    }
}
