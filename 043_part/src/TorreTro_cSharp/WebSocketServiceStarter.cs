using System.Collections.Generic;
using System.Net.WebSockets.Managed;
using System.Threading;
using ConexoesDBODBC.Sybase;
using TorreTro_cSharp;

namespace atendimento.Transmissao.WebSocket.Onvio.FrameWork.Models
{
    /// <summary>
    /// The starter of the Onvio and Iceberg sockets (WebSocketOnvio, WebSocketOnvioIceberg): the
    /// service's socket manager 꼨.GerenciadorWebSocket under the names its starters call. Start runs
    /// its cycle (Executar), Finalize asks it to stop (Parar) and IsWaitingTasksFinishedWithTimeoutCheck
    /// waits for the stop (AguardarParada). The socket services the starters register are handed to
    /// the manager as its handlers (꼨.IManipuladorMensagensWebSocket) through Servico below.
    /// </summary>
    public class WebSocketServiceStarter<T> : 꼨.GerenciadorWebSocket<T> where T : 꽒.MensagemWebSocketBase
    {
        public WebSocketServiceStarter(List<AbstractWebSocketService> servicos, 꽒.IFabricaConfiguracaoWebSocket conexao, 꽒.IFabricaClienteWebSocket estrategia, 꽒.IValidadorConexaoWebSocket manipulador)
            : base(servicos.ConvertAll<꼨.IManipuladorMensagensWebSocket>(servico => new Servico(servico)), conexao, estrategia, manipulador)
        {
        }

        public void Start()
        {
            this.Executar();
        }

#pragma warning disable CS0465
        public void Finalize()
        {
            this.Parar();
        }
#pragma warning restore CS0465

        public bool IsWaitingTasksFinishedWithTimeoutCheck(int milissegundos)
        {
            return this.AguardarParada(milissegundos);
        }

        /// <summary>
        /// A registered socket service as the manager's handler: the event name picks the service
        /// for a notice, the topic is sent when the socket opens, a received notice goes to
        /// CloseReceive and the reply to the channel's context is TransmissionFormat(response). These
        /// services do not run over the socket themselves (PossuiSenhaRetorno is their answer to 꾈).
        /// </summary>
        private sealed class Servico : 꼨.IManipuladorMensagensWebSocket
        {
            private readonly AbstractWebSocketService servico;

            internal Servico(AbstractWebSocketService servico)
            {
                this.servico = servico;
            }

            public string 꽀()
            {
                return servico.EventoName();
            }

            public string 꽫()
            {
                return servico.GetEventsEventTopic();
            }

            public string 꼻()
            {
                return servico.GetEventTransmissionFormat();
            }

            public string 꼨()
            {
                return servico.GetTokenEventTopic();
            }

            public string 꽒()
            {
                return servico.TransmissionFormat();
            }

            public void 꽀(string conteudo, MultiConexaoSybase conexao, out bool processado)
            {
                servico.CloseReceive(conteudo, conexao, out processado);
            }

            public string 꽀(꽒.IConfiguracaoWebSocket contexto, MultiConexaoSybase conexao)
            {
                return servico.TransmissionFormat(new Dominio.RotinasAutomaticas.Client.OrchestratorApi.Common.Models.Requests.CloseResponse(contexto), conexao);
            }

            public bool 꾈()
            {
                return servico.PossuiSenhaRetorno();
            }

            public void 꽀(MultiConexaoSybase conexao, ClientWebSocket cliente, CancellationToken cancelamento)
            {
            }
        }
    }
}
