/*
 * Contract for an attendance tracker that reports its name, checks a date and time or pending
 * work, and registers collected data. One overload adds a force flag.
 */
namespace atendimento.Compartilhados.Interfaces
{
    public interface IAcompanhadorAtendimento
    {
        string ObterNome();
        bool Verificar(System.DateTime dataHora);
        bool VerificarPendencia(System.DateTime dataHora);
        bool VerificarPendencia();
        bool Registrar(꽒.ObjetoColeta informacoes, System.DateTime dataHora);
        bool Registrar(꽒.ObjetoColeta informacoes, System.DateTime dataHora, bool forcar);
    }
}
