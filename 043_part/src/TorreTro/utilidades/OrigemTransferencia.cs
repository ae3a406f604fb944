using System.Threading;

namespace TorreTro.modelos
{
    /// <summary>
    /// A transfer origin of the Onvio destinations, keyed by its numeric code; AcessoDadosDB stores
    /// it (InserirOrigemTransferencia) with its description. Its log lines go to the service's log
    /// under the origin's description.
    /// </summary>
    public class OrigemTransferencia : OrigemTransferenciaBase
    {
        public long CodigoOrigemTransferencia { get; set; }

        public string Descricao { get; set; }

        public void GeraLog(string mensagem)
        {
            global::꽀.EventLogServico.IncluirLog(mensagem, Thread.CurrentThread.Name, this.Descricao, string.Empty);
        }
    }
}
