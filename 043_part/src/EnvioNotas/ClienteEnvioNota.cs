/*
 * Sends invoice or RPS content to a remote HTTP endpoint as a POST and returns the reply text.
 * Enviar is the entry point: it checks the context status, logs start and end, and delegates to
 * EnviarRequisicao. EnviarRequisicao wraps bare content in an envelope through MontarMensagem,
 * attaches a client certificate and an optional proxy, posts the UTF-8 bytes and reads the whole
 * response. The tipo integer selects the envelope layout, the type tag and the extra header value
 * through ObterTipo and ObterAcao. Exceptions raised during the request are caught, logged and
 * reported as -1 with an empty response instead of being rethrown.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;

//Other
using atendimento.Enums;
using Comum;
using ConfiguracaoProxy = TorreTro.ConfiguracaoProxy;

namespace EnvioNotas
{
    class ClienteEnvioNota
    {
        #region Atributos

        /// <summary>
        /// Request timeout in milliseconds: 300000 ms is five minutes, applied to each request's
        /// Timeout.
        /// </summary>
        private const int timeout = 300000; 

        #endregion

        #region Construtor

        /// <summary>
        /// Logger used for every progress and error message; the constructor stores it and nothing
        /// here checks it for null.
        /// </summary>
        public GerenciadorLog Log { get; set; }

        public ClienteEnvioNota(GerenciadorLog log) 
        {
            this.Log = log;
        }

        #endregion

        #region Metodos Auxliares

        /// <summary>
        /// Maps tipo to the value sent in the extra request header; any tipo other than Nota or Rps
        /// yields an empty string.
        /// </summary>
        private string ObterAcao(int tipo)
        {
            string acao = string.Empty;

            switch (tipo)
            {
                case (int)Enumeradores.TipoEnvio.Nota:
                    acao = HttpMessageHeaders.httpActionNota;
                    break;

                case (int)Enumeradores.TipoEnvio.Rps:
                    acao = HttpMessageHeaders.httpActionRps;
                    break;
            }

            return acao;
        }

        /// <summary>
        /// Maps tipo to the type tag placed between TypeOpen and TypeClose in the envelope; an
        /// unknown tipo gives an empty string.
        /// </summary>
        private string ObterTipo(int tipo)
        {
            string tipoMensagem = string.Empty;

            switch (tipo)
            {
                case (int)Enumeradores.TipoEnvio.Nota:
                    tipoMensagem = WsApiPost.SendInvoice.TypeNota;
                    break;

                case (int)Enumeradores.TipoEnvio.Rps:
                    tipoMensagem = WsApiPost.SendInvoice.TypeRps;
                    break;
            }

            return tipoMensagem;
        }

        /// <summary>
        /// Builds the request body by concatenating fixed fragments around conteudo. Both layouts
        /// share the opening definition, the type tag and the closing fragments. Rps also adds the
        /// CodeMunicipio and Serie open/close pairs with nothing between them, wraps the content in
        /// RPSXml tags and appends four fixed segments. An unknown tipo leaves the builder empty,
        /// so the method returns an empty string.
        /// </summary>
        private string MontarMensagem(int tipo, string conteudo)
        {
            StringBuilder mensagem = new StringBuilder();
            string tipoMensagem = this.ObterTipo(tipo);

            byte[] bytes = Encoding.UTF8.GetBytes(conteudo);
            conteudo = Encoding.UTF8.GetString(bytes);

            switch (tipo)
            {
                case (int)Enumeradores.TipoEnvio.Nota:
                    mensagem.Length = 0;
                    mensagem.Append(WsApiPost.SendInvoice.InitialSendInvoiceDataDefinition);
                    mensagem.Append(WsApiPost.SendInvoice.TypeOpen);
                    mensagem.Append(tipoMensagem);
                    mensagem.Append(WsApiPost.SendInvoice.TypeClose);
                    mensagem.Append(WsApiPost.SendInvoice.XsiOpen);
                    mensagem.Append(conteudo);
                    mensagem.Append(WsApiPost.SendInvoice.SendInvoicepost_request);
                    mensagem.Append(WsApiPost.SendInvoice.FinalSendInvoiceDataDefinition);
                    break;

                case (int)Enumeradores.TipoEnvio.Rps:
                    mensagem.Length = 0;
                    mensagem.Append(WsApiPost.SendInvoice.InitialSendInvoiceDataDefinition);
                    mensagem.Append(WsApiPost.SendInvoice.TypeOpen);
                    mensagem.Append(tipoMensagem);
                    mensagem.Append(WsApiPost.SendInvoice.TypeClose);
                    mensagem.Append(WsApiPost.SendInvoice.XsiOpen);
                    mensagem.Append(WsApiPost.SendInvoice.CodeMunicipioOpen);
                    mensagem.Append(WsApiPost.SendInvoice.CodeMunicipioClose);
                    mensagem.Append(WsApiPost.SendInvoice.SerieOpen);
                    mensagem.Append(WsApiPost.SendInvoice.SerieClose);
                    mensagem.Append(WsApiPost.SendInvoice.RPSXmlOpen);
                    mensagem.Append(conteudo);
                    mensagem.Append(WsApiPost.SendInvoice.RPSXmlClose);
                    mensagem.Append(WsApiPost.SendInvoice.PostRpsSegment1);
                    mensagem.Append(WsApiPost.SendInvoice.PostRpsSegment2);
                    mensagem.Append(WsApiPost.SendInvoice.PostRpsSegment3);
                    mensagem.Append(WsApiPost.SendInvoice.PostRpsSegment4);
                    mensagem.Append(WsApiPost.SendInvoice.SendInvoicepost_request);
                    mensagem.Append(WsApiPost.SendInvoice.FinalSendInvoiceDataDefinition);
                    break;
            }

            return mensagem.ToString();
        }

        #endregion

        #region Metodos Privados

        /// <summary>
        /// Posts one request and returns 0 on success or -1 when any exception is caught. resposta
        /// receives the body text, or an empty string on failure, and envio receives the exact
        /// payload attempted, so the caller can see the wrapped envelope.
        /// </summary>
        private int EnviarRequisicao(string conteudo, ref string resposta, string url, int tipo, ref string envio, Contexto contexto) 
        {
            int retorno = 0;

            // Set before any step that can throw, so even on failure envio holds at least the
            // original content.
            envio = conteudo;
            string traducao;

            Suporte.Traducao tradutor = new Suporte.Traducao(atendimento.Language.PT_BR);

            try
            {
                if (string.IsNullOrWhiteSpace(url))
                {
                    this.Log.Registrar(contexto, string.Format(Mensagens.UrlNaoInformada, tipo), false);
                }

                // Content that already carries the httpXml marker is treated as a complete
                // document and sent unchanged; anything else is wrapped by MontarMensagem.
                if (!conteudo.Contains(HttpMessageHeaders.httpXml))
                {
                    envio = MontarMensagem(tipo, conteudo);
                }

                // ContentLength below uses this byte count, not the character count: a string like
                // "ação" is 4 characters but 6 UTF-8 bytes.
                byte[] dados = Encoding.UTF8.GetBytes(envio);

                // This is a process-wide ServicePointManager setting. The body is sent without
                // waiting for a 100-Continue reply, both here and in any request the process makes
                // afterwards.
                System.Net.ServicePointManager.Expect100Continue = false;

                HttpWebRequest requisicao = (HttpWebRequest)HttpWebRequest.Create(url);

                requisicao.MaximumAutomaticRedirections = 4;
                // HttpWebRequest measures this limit in kilobytes, so response headers may total
                // up to 4 KB.
                requisicao.MaximumResponseHeadersLength = 4;
                requisicao.Timeout = ClienteEnvioNota.timeout;

                // The certificate is looked up from the context; when it is null the request goes
                // out without a client certificate.
                X509Certificate2 certificado = GerenciadorCertificados.ObterCertificado(contexto).Certificado;

                if (certificado != null)
                {
                    requisicao.ClientCertificates.Add(certificado);
                }

                requisicao.ContentLength = dados.Length;
                requisicao.Headers.Add(client.ContentType, this.ObterAcao(tipo));
                requisicao.Method = HttpMessageHeaders.httpMethod;
                requisicao.ContentType = HttpMessageHeaders.httpContentType;
                requisicao.Accept = HttpMessageHeaders.httpAccept;

                // Proxy settings are read from static members on each call, so a change to them
                // takes effect on the next request.
                if (ConfiguracaoProxy.UsarProxy) 
                { 
                    WebProxy proxy = new WebProxy(ConfiguracaoProxy.Endereco, ConfiguracaoProxy.Porta);
                    proxy.Credentials = new NetworkCredential(ConfiguracaoProxy.Usuario, ConfiguracaoProxy.Senha);
                    requisicao.Proxy = proxy;
                }
                
                // The body must be written before GetResponse is called; closing the stream
                // completes the upload.
                Stream fluxoEnvio = requisicao.GetRequestStream();
                fluxoEnvio.Write(dados, 0, dados.Length);
                fluxoEnvio.Close();

                // GetResponse throws WebException for non-success status codes such as 403, and
                // that exception lands in the catch below.
                HttpWebResponse respostaHttp = (HttpWebResponse)requisicao.GetResponse();
                Stream fluxoResposta = respostaHttp.GetResponseStream();
                StreamReader leitor = new StreamReader(fluxoResposta);

                // The StreamReader uses its default UTF-8 decoding, with byte-order-mark
                // detection, regardless of any charset the server declares.
                resposta = leitor.ReadToEnd().ToString();

                respostaHttp.Close();
                leitor.Close();
                fluxoResposta.Close();
            }
            catch (Exception ex)
            {
                this.Log.Registrar(contexto, string.Format(Mensagens.ErroEnvio, tipo, ex.GetType().Name), false);

                // A message that contains the forbidden marker together with either the
                // invalid-protocol or the not-supported marker is reported with a translated
                // protocol text and the 403 solution code. Every other failure logs the raw
                // exception message.
                if (ex.Message.Contains(HttpMessageHeaders.e_Forbidden)
                    && (ex.Message.Contains(HttpMessageHeaders.e_invalid_protocol) || ex.Message.Contains(HttpMessageHeaders.e_No_supported)))
                {
                    traducao = tradutor.Traduzir(HttpMessageHeaders.e_invalid_protocol);
                    resposta = string.Empty;
                    retorno = -1;

                    // Each failure message is logged twice, once with the final flag true and once
                    // with it false.
                    this.Log.Registrar(contexto, HttpMessageHeaders.e_Prefix + traducao, SolutionCodes.ServidorRemotoRetornouErro403, true);
                    this.Log.Registrar(contexto, HttpMessageHeaders.e_Prefix + traducao, SolutionCodes.ServidorRemotoRetornouErro403, false);
                }
                else
                {
                    resposta = string.Empty;
                    retorno = -1;

                    this.Log.Registrar(contexto, HttpMessageHeaders.e_Prefix + ex.Message, true);
                    this.Log.Registrar(contexto, HttpMessageHeaders.e_Prefix + ex.Message, false);
                }
            }

            return retorno;
        
        }

        #endregion

        #region Metodos Publicos

        /// <summary>
        /// Public entry point that sends only when contexto.Status is 0. Any other status logs
        /// EnvioIgnorado and returns 0 without touching resposta or envio. The end message is
        /// logged in a finally block, so it is written even if something inside the try throws.
        /// </summary>
        public int Enviar(string conteudo, string url, int tipo, ref string resposta, ref string envio, Contexto contexto)
        {
            string respostaServico = string.Empty;
            int retorno = 0;

            if (contexto.Status == 0)
            {
                try
                {
                    this.Log.Registrar(contexto, Mensagens.InicioEnvio, false);
                    retorno = this.EnviarRequisicao(conteudo, ref respostaServico, url, tipo, ref envio, contexto);
                    // resposta is overwritten only after the request returns; on failure it
                    // becomes the empty string set by EnviarRequisicao.
                    resposta = respostaServico;
                }
                finally
                {
                    this.Log.Registrar(contexto, Mensagens.FimEnvio, false);
                }
            }
            else
            {
                this.Log.Registrar(contexto, string.Format(Mensagens.EnvioIgnorado, tipo), false);
                retorno = 0;
            }

            return retorno;
        }

        #endregion
    }
}
