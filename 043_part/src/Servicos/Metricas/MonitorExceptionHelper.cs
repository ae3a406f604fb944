using System;
using System.Text;

namespace Servicos.Metricas
{
    /// <summary>
    /// Builds the "Dados" text of a monitor log record. Written from its caller
    /// (ProgressClientRequest.PersistirLogMonitor): the entry's message, then each exception of the
    /// chain (type, message, stack), innermost last.
    /// </summary>
    public static class MonitorExceptionHelper
    {
        public static string BuildExceptionTrace(LogMonitor log, Exception ex)
        {
            StringBuilder texto = new StringBuilder();
            if (log != null && !string.IsNullOrEmpty(log.Mensagem))
            {
                texto.AppendLine(log.Mensagem);
            }
            for (Exception atual = ex; atual != null; atual = atual.InnerException)
            {
                texto.AppendLine(atual.GetType().FullName + ": " + atual.Message);
                if (!string.IsNullOrEmpty(atual.StackTrace))
                {
                    texto.AppendLine(atual.StackTrace);
                }
            }
            return texto.ToString();
        }
    }
}
