using ConexoesDBODBC.Sybase;

namespace Messaging
{
    /// <summary>
    /// The service client a transfer handler works through (the Reinf transmitter and its send and
    /// query services): the integration workers' service client 꽷.RequisicaoOnvioServico under the names these callers
    /// use. The worker hands it the connection and the log (꽫.ClienteRestIntegracaoBase's); the message is the job's
    /// parameters (꽷.DadosAcaoOnvioServico, the REST clients' 꽿꾆).
    /// </summary>
    public class MessageProcessor : 꽷.RequisicaoOnvioServico
    {
        public MultiConexaoSybase Connection
        {
            get { return this.꽰(); }
            set { this.꽀(value); }
        }

        public 꽷.DadosAcaoOnvioServico CurrentMessage
        {
            get { return this.꽿꾆; }
            set { this.꽿꾆 = value; }
        }

        public 꽀.LogGrupo Logger
        {
            get { return this.꼲(); }
            set { this.꽀(value); }
        }
    }
}
