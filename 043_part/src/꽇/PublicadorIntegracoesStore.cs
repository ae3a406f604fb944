/*
 * Handles websocket messages for integration publishing. The string-message 꽀 overload parses
 * incoming JSON, reads an event type from a nested path and passes the whole message to one of two
 * processors, built fresh for each message. The configuration-taking 꽀 overload builds a
 * subscription message stamped with the last publication date from the repository. Of the other
 * members, one returns a message type and the rest return empty strings or false, or throw.
 */
using ConexoesDBODBC.Sybase;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net.WebSockets.Managed;
using System.Threading;

namespace 꽇
{
    public class PublicadorIntegracoesStore : 꼨.IManipuladorMensagensWebSocket
    {
        public string 꽀()
        {
            return a.gv.꽘꼝();
        }

        public string 꽫()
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

        public void 꽀(string mensagem, MultiConexaoSybase conexao, out bool concluido)
        {
            concluido = false;
            try
            {
                JToken documento = (JToken)JsonConvert.DeserializeObject<object>(mensagem);
                // Each ?. step turns a missing key into null. A message lacking any level of this
                // path therefore falls through to the default type below instead of throwing.
                JToken campo = documento[a.gv.꼦꼽()]?[a.gv.꼦꽔()]?[a.gv.꾑꽥()];
                object valor = null;
                if (campo != null)
                {
                    // If no parameterless method with that name exists, GetMethod returns null and
                    // Invoke throws. A non-string result fails the string cast below. Both cases
                    // end in the catch.
                    valor = campo.GetType().GetMethod(a.gv.꼦꽠(), Type.EmptyTypes).Invoke(campo, null);
                }

                string tipoEvento = (string)(valor ?? string.Empty);
                if (string.IsNullOrEmpty(tipoEvento))
                {
                    tipoEvento = a.gv.꽘꽶();
                }

                // The first four types go to the conversation processor, which also takes the
                // connection in its constructor. The next three go to the API-control processor.
                // Any other value throws with the type appended to the message.
                if (tipoEvento == a.gv.꽆꼺() || tipoEvento == a.gv.꽆꽆() || tipoEvento == a.gv.꽆꼥() || tipoEvento == a.gv.꽆꼦())
                {
                    꼨.ProcessadorEventosConversa processador = new 꼨.ProcessadorEventosConversa(conexao);
                    processador.꽀(mensagem, tipoEvento, conexao);
                }
                else if (tipoEvento == a.gv.꽘꽊() || tipoEvento == a.gv.꼦꾄() || tipoEvento == a.gv.꼦꼬())
                {
                    꼨.ProcessadorEventosControleApi processador = new 꼨.ProcessadorEventosControleApi();
                    processador.꽀(mensagem, tipoEvento, conexao);
                }
                else
                {
                    throw new Exception(a.gv.꽘꽲() + tipoEvento);
                }
            }
            catch (Exception ex)
            {
                // Logs the error with the current thread's name. The bare throw then rethrows the
                // same exception with its stack intact, so callers still see the failure.
                global::꽀.EventLogServico.IncluirLog(a.gv.꽘꾇() + ex.Message, Thread.CurrentThread.Name, a.gv.꽘꽴(), a.gv.꼣(), conexao);
                throw;
            }
        }

        public string 꽒()
        {
            return string.Empty;
        }

        public string 꽀(꽒.IConfiguracaoWebSocket parametros, MultiConexaoSybase conexao)
        {
            꼨.IntegrationPublicationLastDateRepository consulta = new 꼨.IntegrationPublicationLastDateRepository();
            꽒.MensagemAssinatura retorno = new 꽒.MensagemAssinatura();
            retorno.Conteudo.TipoMensagem = 꽀();
            // When the repository returns null, DataUltimoEvento is left unset and the serialized
            // message carries no last-event date.
            DateTime? data = consulta.꽀(conexao, false);
            if (data != null)
            {
                retorno.Conteudo.DataUltimoEvento = data.Value.ToString(a.gv.꽽꽯());
            }

            string json = JsonConvert.SerializeObject(retorno);
            return json;
        }

        public bool 꾈()
        {
            return false;
        }

        public void 꽀(MultiConexaoSybase conexao, ClientWebSocket socket, CancellationToken cancelamento)
        {
            throw new NotSupportedException();
        }
    }
}
