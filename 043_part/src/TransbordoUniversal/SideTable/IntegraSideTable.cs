using atendimento.Enums;
using ConexoesDBODBC.Sybase;

namespace SideTable
{
    /// <summary>
    /// Sends the Dranenex parameters' side table to Garvelia (ExecutorProtocolo.integrarSideTable):
    /// the package's parameters posted through the executor's Garvelia client (the connection it is
    /// given is not needed for that); a failure is logged and answers the Dranenex server error,
    /// which holds the branch back for its 30 minutes.
    /// </summary>
    public class IntegraSideTable
    {
        private readonly TransbordoUniversal.ServicoLog servicoLog;
        private readonly ApiDominio.TransbordoParametrosDranenex transbordo;

        public IntegraSideTable(TransbordoUniversal.ServicoLog servicoLog, ApiDominio.TransbordoParametrosDranenex transbordo, MultiConexaoSybase conexao)
        {
            this.servicoLog = servicoLog;
            this.transbordo = transbordo;
        }

        public GeneralReturns enviarSideTableGarveLia()
        {
            if (new Garvelia.IntegracaoGarvelia().enviarParametrosParaGarvelia(this.transbordo))
            {
                return GeneralReturns.Success;
            }
            this.servicoLog.saveLog(Garvelia.TextosGarvelia.MensagemErroSideTable(), 1, 0, SolutionCodes.None);
            return GeneralReturns.DranenexParametrosErroServidor;
        }
    }
}
