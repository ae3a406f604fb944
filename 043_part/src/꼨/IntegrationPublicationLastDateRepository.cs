using System;
using ConexoesDBODBC.Sybase;

namespace 꼨
{
    /// <summary>
    /// Date of the last integrations publication (PublicadorIntegracoesStore and the SMS campaign). Written from its callers in the form of ReceiptLastDateRepository: one stored date,
    /// kept through RegistroMensagensRecebidas, whose table is not in the project.
    /// </summary>
    public class IntegrationPublicationLastDateRepository
    {
        private const string Descricao = "a data da última publicação das integrações";

        /// <summary>
        /// The stored date, or null when there is no row or the value is empty.
        /// </summary>
        public DateTime? 꽀(MultiConexaoSybase conexao, bool usarTransacao)
        {
            return RegistroMensagensRecebidas.LerData(Descricao, conexao, usarTransacao);
        }

        /// <summary>
        /// Stores the date when it is later than the stored one (or none is stored); gravarLog
        /// also records the change in the service log.
        /// </summary>
        public void 꽀(DateTime data, MultiConexaoSybase conexao, bool gravarLog)
        {
            if (!RegistroMensagensRecebidas.AvancarData(Descricao, data, conexao))
            {
                return;
            }

            if (gravarLog)
            {
                global::꽀.EventLogServico.IncluirLog(Descricao + ": " + data.ToString("yyyy-MM-dd HH:mm:ss"), System.Threading.Thread.CurrentThread.Name, Descricao, a.gv.꼢(), conexao);
            }
        }
    }
}
