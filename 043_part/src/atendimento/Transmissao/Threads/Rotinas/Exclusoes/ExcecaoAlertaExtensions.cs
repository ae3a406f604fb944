using System;
using System.Net;

namespace atendimento.Transmissao.Threads.Rotinas.Exclusoes
{
    /// <summary>
    /// Whether a failure of a restoration is a timeout (of the database or of a request), which is
    /// reported by the alert e-mail of the timeouts instead of being recorded as the restoration's
    /// error.
    /// </summary>
    public static class ExcecaoAlertaExtensions
    {
        public static bool AplicarChavesTimeoutErroAlertaEmail(this Exception excecao)
        {
            for (Exception atual = excecao; atual != null; atual = atual.InnerException)
            {
                WebException web = atual as WebException;
                if (atual is TimeoutException || (web != null && web.Status == WebExceptionStatus.Timeout))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
