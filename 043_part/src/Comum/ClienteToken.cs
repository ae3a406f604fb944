/*
 * Requests an access token from an integration service and returns it, or null on any failure. It
 * reads the service's credential, posts a body built from the identifier to the token route,
 * checks that the HTTP status is OK, and takes the accessToken field from the JSON reply. Each
 * failure path writes a message with the identifier to the given RegistroLog instead of throwing.
 * UltimoStatus keeps the status of the last reply so a caller can tell a rejected request from one
 * that got no reply.
 */
namespace Comum
{
    using System;
    using System.Net;
    using atendimento.Enums;
    using Infraestrutura;
    using Integracao;
    using Nucleo;
    using Recursos;
    using Serializacao;
    using ClienteHttp = Nucleo.RequisicaoHttp;

    public class ClienteToken
    {
        /// <summary>
        /// Stays null when a call ends before a reply object is obtained (no credential, no reply,
        /// or an exception before that point); otherwise it holds the reply's status, even when no
        /// token could be read.
        /// </summary>
        private HttpStatusCode? _ultimoStatus;

        public HttpStatusCode? UltimoStatus
        {
            get => _ultimoStatus;
            private set => _ultimoStatus = value;
        }

        public string ObterToken(ServicoIntegracao servico, string identificador, RegistroLog log)
        {
            // Cleared first so a status from an earlier call never appears as the result of this
            // one.
            this.UltimoStatus = null;
            try
            {
                Credencial credencial = servico.ObterCredencial();
                if (credencial == null || credencial.ObterChave() == null)
                {
                    log.Registrar(Textos.MensagemTokenPrefixo() + identificador + Textos.MensagemCredencialAusente(), 1L, 0L, SolutionCodes.None);
                    return null;
                }

                // The result is cast with as, so a result of any other type is handled exactly
                // like no reply.
                RespostaHttp resposta = servico.Enviar(Servicos.Autenticacao, ClienteHttp.EMethod.POST, credencial, Textos.RotaToken(), MontarCorpo(identificador), Textos.TokenArgumento1(), Textos.TokenArgumento2()).ObterResultado() as RespostaHttp;
                if (resposta == null)
                {
                    log.Registrar(Textos.MensagemTokenPrefixo() + identificador + Textos.MensagemSemResposta(), 1L, 0L, SolutionCodes.None);
                    return null;
                }

                this.UltimoStatus = resposta.ObterStatus();
                if (resposta.ObterStatus() != HttpStatusCode.OK)
                {
                    log.Registrar(Textos.MensagemTokenPrefixo() + identificador + Textos.MensagemStatusInvalido() + resposta.ObterStatus().ToString(), 1L, 0L, SolutionCodes.None);
                    return null;
                }

                string token = ExtrairToken(resposta.ObterConteudo());
                // ExtrairToken never returns an empty string, so here token is null; it is logged
                // and the null is returned.
                if (string.IsNullOrEmpty(token))
                {
                    log.Registrar(Textos.MensagemTokenPrefixo() + identificador + Textos.MensagemTokenVazio(), 1L, 0L, SolutionCodes.None);
                }

                return token;
            }
            catch (Exception ex)
            {
                log.Registrar(Textos.MensagemTokenPrefixo() + identificador + Textos.MensagemErroToken() + ex.Message, 1L, 0L, SolutionCodes.None);
                return null;
            }
        }

        public static string MontarCorpo(string identificador)
        {
            return SerializadorJson.Serializar(identificador);
        }

        public static string ExtrairToken(string conteudo)
        {
            // Returns the token only when it is non-blank. For example, {"accessToken":"abc"}
            // gives "abc", while {"accessToken":"  "}, a reply without that field, or malformed
            // JSON (the JsonException is caught) all give null.
            if (string.IsNullOrWhiteSpace(conteudo))
            {
                return null;
            }

            try
            {
                RespostaToken resposta = Newtonsoft.Json.JsonConvert.DeserializeObject<RespostaToken>(conteudo);
                return string.IsNullOrWhiteSpace(resposta?.AccessToken) ? null : resposta.AccessToken;
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return null;
            }
        }

        private class RespostaToken
        {
            private string _accessToken;

            [Newtonsoft.Json.JsonProperty("accessToken")]
            public string AccessToken
            {
                get => _accessToken;
                set => _accessToken = value;
            }
        }
    }
}
