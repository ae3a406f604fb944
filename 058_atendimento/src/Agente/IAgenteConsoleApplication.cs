/*
 * Contract for a console application with a single Run method that returns a bool outcome.
 */
namespace atendimento.Agente
{
    public interface IAgenteConsoleApplication
    {
        bool Run();
    }
}
