/*
 * Queries the status of a submitted batch with an HTTP GET and turns the outcome into a
 * GeneralReturns code. Executar builds the sending context, then reads the employee code and
 * transmission mode from the JSON filter to build the message object. It picks the query action
 * from the file format and sends the request with the company token, retrying once after a 401.
 * The response body is stored on the message object, which then classifies the reply. The file
 * also holds a process-wide, lock-guarded deferral window for event dispatch.
 */
using System;
using atendimento.Enums;
using atendimento.Transmissao.DeRE;
using 꼻;
using Newtonsoft.Json;

namespace 꽋
{
    public class ConsultaLoteDeRE : 꽇.ConsultaLoteDeREBase
    {
        public GeneralReturns Executar()
        {
            // This must be assigned before CarregarCliente runs, because CarregarCliente passes it
            // to the message object's constructor and LerPropriedades uses it in its error log.
            꾋꾃 = new EnvioDeRE(((꽫.ClienteRestIntegracaoBase)this).꽰(), 꽿꾆.DataHoraProximaConsultaOperation());
            if (CarregarCliente() == GeneralReturns.Error)
            {
                return GeneralReturns.Error;
            }

            // When this check fails, the run logs and reports Success, so a company without this
            // monitoring configured is skipped rather than treated as a failure.
            if (!꾋꽩.VerificarEnvioEmProcessamento())
            {
                ((꽫.ClienteRestIntegracaoBase)this).꼲().GravarLog("Empresa Codigo " + 꾋꾃.꽀().ToString() + " referencia " + 꾋꽩.Ambiente + " monitoramento para envio do efinanceira ereinf nao esta configurado nos seus parametros(Empresa Tributacional)", 1, 0, SolutionCodes.None);
                return GeneralReturns.Success;
            }

            GeneralReturns retorno = ConsultarSolicitacao();
            // Throttling, service unavailability and a missing token all become RetryRequest, and
            // the reply is not classified. Every other result, including Error and RecordNotFound,
            // goes on to the parsed reply below.
            if (retorno == GeneralReturns.ErrorServicoIndisponivelEFDReinf ||
                retorno == GeneralReturns.ErrorExcessoConexoesEFDReinf ||
                retorno == GeneralReturns.CancelProcessingWaitNextCycle)
            {
                return GeneralReturns.RetryRequest;
            }

            DeRECdResposta solicitacao = 꾋꽩.TratarRetorno();
            switch (solicitacao)
            {
                case DeRECdResposta.ProcessadoComSucesso:
                case DeRECdResposta.PossuiOcorrenciasEvento:
                case DeRECdResposta.PossuiOcorrenciasConsulta:
                    retorno = GeneralReturns.Success;
                    break;
                case DeRECdResposta.EmProcessamento:
                    retorno = GeneralReturns.RetryRequest;
                    break;
                case DeRECdResposta.LoteNaoEncontrado:
                case DeRECdResposta.ErroInterno:
                    retorno = GeneralReturns.Error;
                    break;
                // These cases leave retorno as the HTTP-derived value from ConsultarSolicitacao.
                // For example, it stays Success after a 200 and Error after a 500.
                case DeRECdResposta.RejeitadoEstruturaInconsistente:
                case DeRECdResposta.RejeitadoAssinaturaInvalida:
                case DeRECdResposta.ACK:
                case DeRECdResposta.RejeitadoPossuiOcorrencias:
                    break;
            }

            return retorno;
        }

        /// <summary>
        /// Forwards the message to the message object. Before CarregarCliente has built that
        /// object, or when building it failed, the message is dropped.
        /// </summary>
        protected override void 꽀(string mensagem)
        {
            if (꾋꽩 == null)
            {
                return;
            }

            꾋꽩.AtualizarEventos(mensagem);
        }

        private GeneralReturns ConsultarSolicitacao()
        {
            string link = ObterAcao();
            return EnviarConsulta(link);
        }

        /// <summary>
        /// Format 'P' selects the asynchronous batch query and 'T' the transmission status query.
        /// Any other format yields an empty action, so the request address is just the environment
        /// value.
        /// </summary>
        private string ObterAcao()
        {
            string retorno = "";
            switch (꾋꽩.FormatoArquivoEnvio)
            {
                case 'P': retorno = "ConsultarLoteAssincrono"; break;
                case 'T': retorno = "ConsultarSituacaoTransmissão"; break;
            }

            return retorno;
        }

        /// <summary>
        /// Succeeds only when the filter parsed and carried a non-empty employee code. The
        /// transmission mode stays 'P' when the filter has no MODOTRANSMISSAO key.
        /// </summary>
        private GeneralReturns CarregarCliente()
        {
            string funcionario = "";
            string tokenFuncionario = "";
            char modoTransmissao = 'P';
            if (LerPropriedades(ref tokenFuncionario, ref funcionario, ref modoTransmissao) == GeneralReturns.Success)
            {
                if (funcionario != "")
                {
                    꾋꽩 = new 꼻.DeREEnvioMensagem(((꽫.ClienteRestIntegracaoBase)this).꽰(), ((꽫.ClienteRestIntegracaoBase)this).꼲(), base.꽇(), 꾋꾃, funcionario, modoTransmissao);
                }
                else
                {
                    return GeneralReturns.Error;
                }
                return GeneralReturns.Success;
            }
            return GeneralReturns.Error;
        }

        private GeneralReturns LerPropriedades(ref string token, ref string funcionario, ref char modoTransmissao)
        {
            string chave;
            GeneralReturns retorno = GeneralReturns.Error;
            // An empty filter leaves retorno as Error and nothing is parsed.
            if (((global::꽀.DadosAcaoServico)꽿꾆).Filtro().Length > 0)
            {
                try
                {
                    foreach (global::꽀.ColunaValorJson item in JsonConvert.DeserializeObject<global::꽀.RegistroColunasJson>(((global::꽀.DadosAcaoServico)꽿꾆).Filtro()).꼾꼜)
                    {
                        // Keys are upper-cased and stripped of ELSEIF before matching, so
                        // "elseifCodigoFuncionario" matches CODIGOFUNCIONARIO. Unknown keys are
                        // ignored.
                        chave = item.꼾꾒.ToUpper().Replace("ELSEIF", "");
                        if (chave == ":TOKEN")
                        {
                            token = item.꼾꽞.ToString();
                        }
                        else if (chave == "CODIGOFUNCIONARIO")
                        {
                            funcionario = item.꼾꽞.ToString();
                        }
                        else if (chave == "MODOTRANSMISSAO")
                        {
                            // Only the first character is kept. An empty value throws here, and
                            // the catch below turns that into Error.
                            modoTransmissao = item.꼾꽞.ToString()[0];
                        }
                    }

                    // This is reached even when none of the keys appeared, which leaves the
                    // defaults for CarregarCliente to check.
                    retorno = GeneralReturns.Success;
                }
                catch (Exception pError)
                {
                    ((꽫.ClienteRestIntegracaoBase)this).꼲().GravarLog("Falha ao carregar informações da empresa : " + 꾋꾃.꽀().ToString() + " " + pError.Message, 1, 0, SolutionCodes.None);
                }
            }

            return retorno;
        }

        private GeneralReturns EnviarConsulta(string acao)
        {
            string mensagem;
            // The action name is prefixed directly to the environment value with no separator.
            string endereco = acao + 꾋꽩.Ambiente;
            string token = base.꾅();
            // Without a token no request is sent. CancelProcessingWaitNextCycle makes Executar
            // return RetryRequest.
            if (string.IsNullOrEmpty(token))
            {
                mensagem = "Token da empresa nao configurado na referencia " + 꾋꾃.꽀().ToString();
                ((꽫.ClienteRestIntegracaoBase)this).꼲().GravarLog(mensagem, 1, 0, SolutionCodes.None);
                return GeneralReturns.CancelProcessingWaitNextCycle;
            }
            bool naoAutorizado;
            GeneralReturns retorno = EnviarRequisicao(endereco, token, out naoAutorizado);
            // A 401 gets exactly one more attempt, with the account's token renewed. The result of
            // that second attempt is returned whatever it is.
            if (naoAutorizado)
            {
                global::꽷.ContaIntegracao conta = this.꽫();
                // The token is read again from base.꾅() only when an account exists and the base
                // call on its value returns true. Otherwise tokenPadrao stays null and the run is
                // deferred exactly as for a missing token.
                string tokenPadrao = conta != null && ((꽫.ClienteRestIntegracaoBase)this).꼻(conta.꼨()) ? base.꾅() : null;
                if (!string.IsNullOrEmpty(tokenPadrao))
                {
                    ((꽫.ClienteRestIntegracaoBase)this).꼲().GravarLog("Empresa Codigo " + 꾋꾃.꽀().ToString() + " tentando enviar pacote de solicitacao com autenticação por token padrão", 1, 0, SolutionCodes.None);
                    retorno = EnviarRequisicao(endereco, tokenPadrao, out naoAutorizado);
                }
                else
                {
                    mensagem = "Token da empresa nao configurado na referencia " + 꾋꾃.꽀().ToString();
                    ((꽫.ClienteRestIntegracaoBase)this).꼲().GravarLog(mensagem, 1, 0, SolutionCodes.None);
                    return GeneralReturns.CancelProcessingWaitNextCycle;
                }
            }

            return retorno;
        }

        private GeneralReturns EnviarRequisicao(string endereco, string token, out bool naoAutorizado)
        {
            GeneralReturns retorno = GeneralReturns.Error;
            naoAutorizado = false;
            try
            {
                // Turns off the Expect: 100-continue handshake process-wide through
                // ServicePointManager, so requests never wait for an interim 100 response.
                System.Net.ServicePointManager.Expect100Continue = false;
                System.Net.HttpWebRequest webrequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(endereco);
                webrequest.MaximumAutomaticRedirections = 4;
                webrequest.MaximumResponseHeadersLength = 4;
                // The timeout is in milliseconds, so 60000 is one minute. A timeout surfaces as a
                // WebException without a response and yields Error.
                webrequest.Timeout = 60000;
                webrequest.Method = "GET";
                webrequest.ContentType = "application/json";
                webrequest.Accept = "application/json";
                // The token travels in a custom authenticationToken header with a Bearer prefix,
                // not in the standard Authorization header.
                webrequest.Headers.Add("authenticationToken", "Bearer " + token);
                if (global::꽀.DadosProxyServico.UtilizaProxy)
                {
                    System.Net.WebProxy proxy = new System.Net.WebProxy(global::꽀.DadosProxyServico.EnderecoProxy, global::꽀.DadosProxyServico.Porta);
                    proxy.Credentials = new System.Net.NetworkCredential(global::꽀.DadosProxyServico.Usuario, global::꽀.DadosProxyServico.Senha);
                    webrequest.Proxy = proxy;
                }

                // GetResponse throws WebException for non-success statuses, so only success
                // replies continue on this path. Replies such as 401, 404, 429, 500 and 503 arrive
                // in the WebException handler below.
                System.Net.HttpWebResponse produtoPesquisado = (System.Net.HttpWebResponse)webrequest.GetResponse();

                // The HttpStatusCode name is parsed into DeREHttpStatusCode by name. A status
                // whose name that enum lacks makes Enum.Parse throw here, and the general catch
                // turns it into Error.
                DeREHttpStatusCode status = (DeREHttpStatusCode)Enum.Parse(typeof(DeREHttpStatusCode), produtoPesquisado.StatusCode.ToString());
                retorno = ConverterStatus(status);
                RegistrarResposta(retorno, produtoPesquisado);
                produtoPesquisado.Close();
            }
            catch (System.Net.WebException error)
            {
                System.Net.HttpWebResponse resposta = error.Response as System.Net.HttpWebResponse;
                // No response object means a transport failure such as DNS, connection or timeout.
                // It is logged and returned as Error, with naoAutorizado left false.
                if (resposta == null)
                {
                    ((꽫.ClienteRestIntegracaoBase)this).꼲().GravarLog("Falha ao consultar solicitacao : " + 꾋꾃.꽀().ToString() + " " + error.Message, 1, 0, SolutionCodes.None);
                    return GeneralReturns.Error;
                }
                DeREHttpStatusCode status = (DeREHttpStatusCode)Enum.Parse(typeof(DeREHttpStatusCode), resposta.StatusCode.ToString());
                // Only this path can set naoAutorizado, which drives the single retry in
                // EnviarConsulta. The 401 itself still maps to Error in ConverterStatus.
                naoAutorizado = status == DeREHttpStatusCode.Unauthorized;
                retorno = ConverterStatus(status);
                RegistrarResposta(retorno, resposta);
                resposta.Close();
            }
            catch (Exception pError)
            {
                retorno = GeneralReturns.Error;
                ((꽫.ClienteRestIntegracaoBase)this).꼲().GravarLog("Falha ao consultar solicitacao : " + 꾋꾃.꽀().ToString() + " " + pError.Message, 1, 0, SolutionCodes.None);
            }

            return retorno;
        }

        /// <summary>
        /// Statuses not listed fall back to Error. For example, 401 returns Error, while 429
        /// becomes ErrorExcessoConexoesEFDReinf, which Executar turns into RetryRequest.
        /// </summary>
        private GeneralReturns ConverterStatus(DeREHttpStatusCode status)
        {
            GeneralReturns retorno = GeneralReturns.Error;
            switch (status)
            {
                case DeREHttpStatusCode.OK: retorno = GeneralReturns.Success; break;
                case DeREHttpStatusCode.NotFound: retorno = GeneralReturns.RecordNotFound; break;
                case DeREHttpStatusCode.TooManyRequests: retorno = GeneralReturns.ErrorExcessoConexoesEFDReinf; break;
                case DeREHttpStatusCode.InternalServerError: retorno = GeneralReturns.Error; break;
                case DeREHttpStatusCode.ServiceUnavailable: retorno = GeneralReturns.ErrorServicoIndisponivelEFDReinf; break;
            }

            return retorno;
        }

        /// <summary>
        /// The body is stored only for the listed results. After a 404, 429 or 503, this call does
        /// not set XmlResposta before TratarRetorno reads the message object.
        /// </summary>
        private GeneralReturns RegistrarResposta(GeneralReturns retorno, System.Net.HttpWebResponse resposta)
        {
            if (retorno == GeneralReturns.Success ||
                retorno == GeneralReturns.ErrorOcorrenciasEFDReinf ||
                retorno == GeneralReturns.Error)
            {
                꾋꽩.XmlResposta = LerResposta(resposta);
            }

            return retorno;
        }

        /// <summary>
        /// Reads the whole body as text with StreamReader's default UTF-8 encoding and BOM
        /// detection, then closes the reader and the stream. The caller closes the response
        /// afterwards.
        /// </summary>
        private string LerResposta(System.Net.HttpWebResponse resposta)
        {
            System.IO.Stream ResponseStream = resposta.GetResponseStream();
            System.IO.StreamReader StreamReader1 = new System.IO.StreamReader(ResponseStream);
            String ResponseBody = StreamReader1.ReadToEnd().ToString();
            StreamReader1.Close();
            ResponseStream.Close();

            return ResponseBody;
        }
    }
}
namespace 꼻
{
    /// <summary>
    /// Process-wide deferral window for the events dispatch, so the host
    /// service can hold sending back for a number of minutes.
    /// </summary>
    public static class AdiamentoEnvioEventos
    {
        /// <summary>
        /// Guards every read and write of _adiadoAte, so no thread ever sees a 64-bit DateTime
        /// half-written.
        /// </summary>
        private static readonly object _lock = new object();
        /// <summary>
        /// DateTime.MinValue marks that no deferral is set. The field is static, so one window is
        /// shared by every caller in the process.
        /// </summary>
        private static DateTime _adiadoAte = DateTime.MinValue;

        /// <summary>
        /// Defers events dispatch until the given number of minutes has
        /// elapsed. Each call re-extends the window from now.
        /// </summary>
        public static void Adiar(int minutos)
        {
            lock (_lock)
            {
                // Each call replaces the deadline rather than extending it. For example, Adiar(15)
                // at time T blocks until T+15 minutes, and a later Adiar(5) at T+2 moves the
                // deadline back to T+7. Zero or negative minutes give a window that has already
                // ended.
                _adiadoAte = DateTime.Now.AddMinutes(minutos);
            }
        }

        /// <summary>
        /// Resumes dispatch by clearing the deferral window.
        /// </summary>
        public static void Retomar()
        {
            lock (_lock)
            {
                _adiadoAte = DateTime.MinValue;
            }
        }

        /// <summary>
        /// True when the deferral window has elapsed (or no deferral was ever set).
        /// </summary>
        public static bool PodeEnviar()
        {
            lock (_lock)
            {
                if (_adiadoAte == DateTime.MinValue)
                {
                    return true;
                }
                // This compares against the same local clock that Adiar uses. Sending is allowed
                // again at the exact deadline, not only after it.
                if (DateTime.Now >= _adiadoAte)
                {
                    return true;
                }
                return false;
            }
        }
    }

}
