/*
 * Contract for counting attempts against an optional maximum, with a retry check.
 */
namespace atendimento.Integracoes
{
    public interface IWebSocketEventTryCount
    {
        bool CanRetry();
        int? GetMaxAttempts();
        int GetAttempts();
        void Increment();
    }
}
