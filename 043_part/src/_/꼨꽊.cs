using System;
using ConexoesDBODBC.Sybase;

namespace 꼨
{
    /// <summary>
    /// Date of the last integrations publication (꽇꽢 and the SMS campaign). Written from its callers in the form of ReceiptLastDateRepository: one stored date,
    /// kept in the control-dates table under its own key.
    /// </summary>
    public class 꼨꽊
    {
        private const string Chave = "PUBLICACAO_INTEGRACOES";

        /// <summary>
        /// The stored date, or null when there is no row or the value is empty.
        /// </summary>
        public DateTime? 꽀(MultiConexaoSybase conexao, bool usarTransacao)
        {
            return RegistroMensagensRecebidas.LerData(Chave, conexao, usarTransacao);
        }

        /// <summary>
        /// Stores the date when it is later than the stored one (or none is stored); gravarLog
        /// also records the change in the service log.
        /// </summary>
        public void 꽀(DateTime data, MultiConexaoSybase conexao, bool gravarLog)
        {
            if (!RegistroMensagensRecebidas.AvancarData(Chave, data, conexao))
            {
                return;
            }

            if (gravarLog)
            {
                global::꽀.꼟.꽀(Chave + ": " + data.ToString("yyyy-MM-dd HH:mm:ss"), System.Threading.Thread.CurrentThread.Name, Chave, a.gv.꼢(), conexao);
            }
        }
    }
}
