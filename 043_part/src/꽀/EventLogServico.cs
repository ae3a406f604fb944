using atendimento;
using ConexoesDBODBC.Sybase;

namespace 꽀
{
    /// <summary>
    /// The service's log: the counterpart of the window's ControleEventLog (058), to which it hands
    /// the entries on (Windows event log, and the per-connection text file in data-center mode), so
    /// the window and the service write to the same log. The message is prefixed with the thread
    /// and the origin that each caller passes; the type is one of ControleEventLog's entry types.
    /// </summary>
    public static class EventLogServico
    {
        /// <summary>
        /// Data-center mode of the process (ControleEventLog.ibDataCenter): connections are marked
        /// with it and the text-file log is written only in this mode.
        /// </summary>
        public static bool DataCenter
        {
            get { return ControleEventLog.ibDataCenter; }
            set { ControleEventLog.ibDataCenter = value; }
        }

        /// <summary>Online mode of the API processors, refreshed by them on each pass.</summary>
        public static bool ModoOnline;

        /// <summary>Connection-on mode of the API processors (false unless set by the process).</summary>
        public static bool ConexaoLigada;

        /// <summary>Time-count logging, handed to each job of the service when it starts.</summary>
        public static bool ContagemTempo;

        /// <summary>
        /// Writes one entry. The connection, when given, is the one the caller works on: in
        /// data-center mode its log is the text file of the connection named in ControleEventLog.
        /// A failure to write is swallowed, so logging never stops a caller.
        /// </summary>
        public static void IncluirLog(string mensagem, string nomeThread, string origem, string tipo, MultiConexaoSybase conexao)
        {
            try
            {
                ControleEventLog.of_incluir_log(Formatar(mensagem, nomeThread, origem), tipo ?? string.Empty);
            }
            catch
            {
            }
        }

        /// <summary>The same entry without a connection (the callers that have none at hand).</summary>
        public static void IncluirLog(string mensagem, string nomeThread, string origem, string tipo)
        {
            IncluirLog(mensagem, nomeThread, origem, tipo, (MultiConexaoSybase)null);
        }

        /// <summary>
        /// Writes one entry of a data-center type (ControleEventLog.DATACENTER_*): to the text file
        /// in data-center mode and, for DATACENTER_NAOGRAVARLOG and the error types, to the event
        /// log. The last argument is extra text appended to the message.
        /// </summary>
        public static void IncluirLogFisicoErro(string mensagem, string nomeThread, string origem, long tipoDataCenter, string complemento)
        {
            try
            {
                string texto = Formatar(mensagem + (complemento ?? string.Empty), nomeThread, origem);
                ControleEventLog.of_incluir_logFisicoErro(texto, tipoDataCenter, nomeThread ?? string.Empty);
                if (tipoDataCenter != ControleEventLog.DATACENTER_KEEPALIVE)
                {
                    ControleEventLog.of_incluir_log(texto, tipoDataCenter == ControleEventLog.DATACENTERERRO_SISTEMA ? "Erro" : string.Empty);
                }
            }
            catch
            {
            }
        }

        /// <summary>The name of the machine the service runs on (ControleEventLog.of_nome_maquina).</summary>
        public static string NomeMaquina()
        {
            return ControleEventLog.of_nome_maquina();
        }

        private static string Formatar(string mensagem, string nomeThread, string origem)
        {
            string prefixo = string.Empty;
            if (!string.IsNullOrEmpty(nomeThread))
            {
                prefixo += "[" + nomeThread + "] ";
            }
            if (!string.IsNullOrEmpty(origem))
            {
                prefixo += origem + ": ";
            }
            return prefixo + mensagem;
        }
    }
}
