using System;
using System.Globalization;
using System.Threading;
using ConexoesDBODBC.Sybase;

namespace 꼨
{
    /// <summary>
    /// Date of the last service-desk event recorded (GerenciadorAtendimentos moves it forward with each event it
    /// receives, inside the event's transaction, even when the event itself is skipped). Written
    /// from that caller in the form of IntegrationPublicationLastDateRepository: one stored date, kept through RegistroMensagensRecebidas
    /// (its table is not in the project); a text that is not a date is only logged; the last
    /// argument also logs the change.
    /// </summary>
    public class ServiceDeskEventLastDateRepository
    {
        private const string Descricao = "a data do último evento do atendimento";

        public void 꽀(string data, MultiConexaoSybase conexao, bool gravarLog)
        {
            if (string.IsNullOrEmpty(data))
            {
                return;
            }

            DateTime valor;
            if (!DateTime.TryParse(data, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out valor))
            {
                global::꽀.EventLogServico.IncluirLog(Descricao + ": " + data, Thread.CurrentThread.Name, Descricao, a.gv.꼣(), conexao);
                return;
            }

            RegistroMensagensRecebidas.AvancarData(Descricao, valor, conexao);
            if (gravarLog)
            {
                global::꽀.EventLogServico.IncluirLog(Descricao + ": " + valor.ToString("yyyy-MM-dd HH:mm:ss"), Thread.CurrentThread.Name, Descricao, a.gv.꼢(), conexao);
            }
        }
    }
}
