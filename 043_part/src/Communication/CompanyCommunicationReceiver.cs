using ConexoesDBODBC.Sybase;

namespace Communication
{
    /// <summary>
    /// Receives a company-communication request (Messages.CompanyCommunicationHandler): the service's
    /// 꼨.ClientRequestProcessor, to which its own handler of the same request (꽇.ManipuladorComunicacaoEmpresa) hands it.
    /// </summary>
    public class CompanyCommunicationReceiver : 꼨.ClientRequestProcessor
    {
        public void Process(string message, MultiConexaoSybase connection, ref bool processed)
        {
            this.ProcessMessage(message, connection, ref processed);
        }
    }
}
