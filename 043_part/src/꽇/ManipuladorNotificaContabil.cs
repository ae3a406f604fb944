/*
 * Handles accounting-notification messages from the WebSocket. The registration method serializes
 * repository data into a request. The message method parses the incoming JSON and dispatches on
 * its fields in a fixed order: stored notification, release flag, two configured action values,
 * then a nested message. The start method stores the socket and token, which a later dispatch step
 * depends on, and launches the periodic tasks.
 */
using ConexoesDBODBC.Sybase;
using System;
using System.Net.WebSockets.Managed;
using System.Threading;
using Newtonsoft.Json;

namespace 꽇
{
    public class ManipuladorNotificaContabil : 꼨.IManipuladorMensagensWebSocket
    {
        /// <summary>
        /// Set only by the start method; read when an action asks for a registration resend.
        /// </summary>
        private ClientWebSocket clienteWebSocket;
        private CancellationToken tokenCancelamento;
        private MultiConexaoSybase conexaoSybase;


        public string 꽀(꽒.IConfiguracaoWebSocket configuracao, MultiConexaoSybase conexao)
        {
            RequisicaoRegistro resposta = new RequisicaoRegistro();
            꼨.RepositorioNotificacoesContabeis repositorio = new 꼨.RepositorioNotificacoesContabeis(conexao);

            resposta.꾍꽝 = repositorio.꽷();
            return JsonConvert.SerializeObject(resposta);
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
        /// An empty key makes the router's filter treat this handler as a match for every message.
        /// </summary>
        public string 꽀()
        {
            return string.Empty;
        }

        public string 꽫()
        {
            return string.Empty;
        }

        public void 꽀(string mensagem, MultiConexaoSybase conexao, out bool processado)
        {
            // Assigned only here, so callers always receive false from this method.
            processado = false;
            꼨.MensagemNotificacoesContabeis retorno;
            try
            {
                retorno = JsonConvert.DeserializeObject<꼨.MensagemNotificacoesContabeis>(mensagem);
            }
            catch (Exception)
            {
                // Malformed JSON ends handling silently, with nothing stored.
                return;
            }

            // The first matching branch returns, so a message with this field set is stored whole
            // even if the flag below is also true.
            if(retorno.꼮꽃 != null)
            {
                꼨.RepositorioNotificacoesContabeis repositorioNotificacao = new 꼨.RepositorioNotificacoesContabeis(conexao);
                repositorioNotificacao.꽀(mensagem);
                return;
            }

            if (retorno.꼮꽎 == true)
            {
                꼨.RepositorioNotificacoesContabeis repositorioLiberacao = new 꼨.RepositorioNotificacoesContabeis(conexao);
                repositorioLiberacao.꽀(mensagem);
                return;
            }

            // A match is only logged, along with the message's text field, the current thread name
            // and two configured values.
            if (retorno.꼮꽦 == a.gv.꽖꽢())
            {
                global::꽀.EventLogServico.IncluirLog(a.gv.꽽꾅()
                     + retorno.꼮꽣,
                      Thread.CurrentThread.Name,
                      a.gv.꽽꼲(),
                      a.gv.꽽꽿(),
                      conexao);
                return;
            }
            else if (retorno.꼮꽦 == a.gv.꽽꾉())
            {
                // Uses the socket and token stored by the start method; before that call they are
                // null and default.
                new TorreTro.Comunicacao.TarefasPeriodicasWebSocket().EnviarRegistro(clienteWebSocket, tokenCancelamento);
                return;
            }

            // Reached only when no earlier branch returned; the nested value, not the raw message,
            // is stored.
            if (retorno.꼮꽼 != null)
            {
                꼨.RepositorioNotificacoesContabeis repositorioMensagem = new 꼨.RepositorioNotificacoesContabeis(conexao);
                repositorioMensagem.꽀(retorno.꼮꽼);
            }

        }

        public bool 꾈()
        {
            return true;
        }

        /// <summary>
        /// Must be called before an action that resends registration, because it fills the fields
        /// that path reads.
        /// </summary>
        public void 꽀(MultiConexaoSybase conexao, ClientWebSocket webSocket, CancellationToken token)
        {
            clienteWebSocket = webSocket;
            tokenCancelamento = token;

            // The four tasks are started and not awaited, so this method returns while they keep
            // running.
            new TorreTro.Comunicacao.TarefasPeriodicasWebSocket().EnviarMensagensPendentesAsync(conexao, clienteWebSocket, tokenCancelamento);
            new TorreTro.Comunicacao.TarefasPeriodicasWebSocket().ExecutarRotinaMinutoAsync(conexao, tokenCancelamento);
            new TorreTro.Comunicacao.TarefasPeriodicasWebSocket().EnviarPingAsync(webSocket, token);
            new TorreTro.Comunicacao.TarefasPeriodicasWebSocket().ExecutarRotinaCincoMinutosAsync(conexao, token);
        }
    }
}
