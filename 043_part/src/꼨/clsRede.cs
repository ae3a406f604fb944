using System;
using ConexoesDBODBC.Sybase;

namespace 꼨
{
    /// <summary>
    /// Date of the last controleAPI event received (ProcessadorEventosControleApi moves it forward with each event, inside
    /// the event's transaction). Written from that caller in the form of IntegrationPublicationLastDateRepository: one stored date, kept
    /// through RegistroMensagensRecebidas (its table is not in the project); the third argument also
    /// logs the change.
    /// </summary>
    public class clsRede
    {
        private const string Descricao = "a data do último evento do controleAPI";

        public void AtualizarDataEvento(DateTime data, MultiConexaoSybase conexao, bool gravarLog)
        {
            if (RegistroMensagensRecebidas.AvancarData(Descricao, data, conexao, true) && gravarLog)
            {
                global::꽀.EventLogServico.IncluirLog(Descricao + ": " + data.ToString("yyyy-MM-dd HH:mm:ss"), System.Threading.Thread.CurrentThread.Name, Descricao, a.gv.꼢(), conexao);
            }
        }
    }
}
