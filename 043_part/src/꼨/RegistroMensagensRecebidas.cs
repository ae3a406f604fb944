using System;
using ConexoesDBODBC.Sybase;

namespace 꼨
{
    /// <summary>
    /// Where the WebSocket handlers written from their callers (FinancialTransactionRecorder, SignatureTransferRecorder, SignatureEventRecorder) would keep what they
    /// receive, and the control dates of the handlers and services (the date each service reports
    /// back as the last event, read by FinancialTransactionLastDateRepository, SignatureTransferLastDateRepository, SignatureEventLastDateRepository and moved forward by IntegrationPublicationLastDateRepository, AccountingEntryLastDateRepository, ServiceDeskEventLastDateRepository, clsRede).
    /// The product's table, SQL and keys for them are not in the project: each member fails
    /// plainly, naming what it would store or read.
    /// </summary>
    public static class RegistroMensagensRecebidas
    {
        public static void Gravar(string tipo, string conteudo, MultiConexaoSybase conexao)
        {
            throw new NotSupportedException("A tabela e o SQL em que o serviço guarda o que recebe pelos canais WebSocket não fazem parte do projeto.");
        }

        /// <summary>The date stored, or null when there is none.</summary>
        public static DateTime? LerData(string data, MultiConexaoSybase conexao, bool transacao = false)
        {
            throw Ausente(data);
        }

        /// <summary>Stores the date when it is later than the one stored (or none is), inside the
        /// connection's transaction when asked; whether it was stored.</summary>
        public static bool AvancarData(string data, DateTime valor, MultiConexaoSybase conexao, bool transacao = false)
        {
            throw Ausente(data);
        }

        private static NotSupportedException Ausente(string data)
        {
            return new NotSupportedException("A tabela e o SQL em que o serviço guarda " + data + " não fazem parte do projeto.");
        }
    }
}
