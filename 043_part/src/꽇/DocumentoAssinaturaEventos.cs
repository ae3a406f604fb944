/*
 * Builds the subscription message for one message type and records incoming content for it, as one
 * IManipuladorMensagensWebSocket handler. The request holds the type from 꽀() and, when the
 * repository returns one, the last event date formatted with the a.gv pattern. Received content
 * goes to SignatureEventRecorder. The other interface members return empty strings, false, or do
 * nothing.
 */
using 꼨;
using ConexoesDBODBC.Sybase;
using Newtonsoft.Json;
using System;
using MultipleSubscribers = 꽒.MensagemAssinatura;

namespace 꽇
{
    public class DocumentoAssinaturaEventos : IManipuladorMensagensWebSocket
    {
        public string 꽀(꽒.IConfiguracaoWebSocket documento, MultiConexaoSybase conexao)
        {
            SignatureEventLastDateRepository consultaUltimaRequisicao = new SignatureEventLastDateRepository();

            MultipleSubscribers multipleSubscribers = new MultipleSubscribers();
            // TipoMensagem takes the same value that 꽀() returns, so the subscription and the
            // handler report one type.
            multipleSubscribers.Conteudo.TipoMensagem = this.꽀();
            DateTime? lastRequestDate = consultaUltimaRequisicao.꽀(conexao, false);
            // On a null date DataUltimoEvento stays null, and because that property ignores nulls
            // on serialization, the lastEventDate key is left out of the JSON.
            if (lastRequestDate.HasValue)
            {
                multipleSubscribers.Conteudo.DataUltimoEvento = lastRequestDate.Value.ToString(a.gv.꽽꽯());
            }
            return JsonConvert.SerializeObject(multipleSubscribers);
        }

        public string 꽒()
        {
            return string.Empty;
        }


        public string 꼻()
        {
            return string.Empty;
        }


        public string 꼨()
        {
            return string.Empty;
        }

        /// <summary>
        /// Obtém o tipo da conexão multiplos.
        /// </summary>
        /// <returns>Tipo da conexão multiplos.</returns>
        public string 꽀()
        {
            return a.gv.꽘꾕();
        }


        /// <summary>
        /// Troca de fila da tabela.
        /// </summary>
        /// <returns></returns>
        public string 꽫()
        {
            return string.Empty;
        }



        public void 꽀(string conteudo, MultiConexaoSybase conexao, out bool continuar)
        {
            // Always false: each received content is recorded once and the caller is never told to
            // request another page.
            continuar = false;
            SignatureEventRecorder envio = new SignatureEventRecorder();


            envio.꽀(conteudo, conexao);
        }

        /// <summary>
        /// Representa se o serviço deve mudar de página.
        /// </summary>
        /// <returns>True se o serviço deve mudar de página.</returns>
        public bool 꾈()
        {
            return false;
        }


        public void 꽀(MultiConexaoSybase conexao, System.Net.WebSockets.Managed.ClientWebSocket socket, System.Threading.CancellationToken cancelamento)
        {
        }
    }
}
