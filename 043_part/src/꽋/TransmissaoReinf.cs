/*
 * Sends an EFD-Reinf request over HTTPS with a client certificate and turns the HTTP status and
 * the parsed reply into a GeneralReturns value. TransmitirReinf first builds the send object in
 * 꾋꼴. hasErrors then reads the certificate settings from the service filter JSON and creates the
 * reply processor in 꾋꽗. Only after that can transmitirRequisicao pick the host by environment
 * code, send the request and store the body. The processor's result code finally decides among
 * Success, RetryRequest and Error.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using atendimento.Enums;
using atendimento.Transmissao.Reinf;

namespace 꽋 {
    public class TransmissaoReinf : 꽇.ClienteTransmissaoReinf {

        public GeneralReturns TransmitirReinf() {

            // 꾋꼴 must be set before hasErrors, which passes it to the reply processor constructor,
            // and before obterEnderecoSistema reads its environment code.
            꾋꼴 = new 꼻.EnvioReinf(꽰(), 꽿꾆.DataHoraProximaConsultaOperation());

            if (hasErrors() == GeneralReturns.Error) {
                return GeneralReturns.Error;
            }

            // Transport outcomes are handled first: an unavailable service or too many connections
            // asks for a retry, and a certificate failure is a final error. Every other result,
            // NotFound included, falls through to the processor's reading of the reply.
            var returnTransResult = transmitirRequisicao();
            switch (returnTransResult) {
                case GeneralReturns.ErrorServicoIndisponivelEFDReinf:
                    return GeneralReturns.RetryRequest;

                case GeneralReturns.ErrorExcessoConexoesEFDReinf:
                    return GeneralReturns.RetryRequest;

                case GeneralReturns.ErrorCertificadoEFDReinf:
                    return GeneralReturns.Error;

                default:
                    var reinfCdResposta = 꾋꽗.ProcessarRetorno();
                    // A code outside the listed cases leaves returnTransResult holding the
                    // transmission result, so the HTTP mapping is returned unchanged.
                    switch (reinfCdResposta) {
                        case ReinfCdResposta.ProcessadoComSucesso:
                            returnTransResult = GeneralReturns.Success;
                            break;

                        case ReinfCdResposta.EmProcessamento:
                            returnTransResult = GeneralReturns.RetryRequest;
                            break;

                        case ReinfCdResposta.PossuiOcorrenciasEvento:
                        case ReinfCdResposta.PossuiOcorrenciasConsulta:
                        case ReinfCdResposta.LoteNaoEncontrado:
                        case ReinfCdResposta.ErroInterno:
                            returnTransResult = GeneralReturns.Error;
                            break;
                    }
                    return returnTransResult;
            }
        }

        GeneralReturns transmitirRequisicao() {
            string insDominio = obterEnderecoSistema();
            return this.enviarRequisicao(꾋꼴.꾈().GetCertificado(), insDominio);
        }

        /// <summary>
        /// Starts from a.gv.꽵() and switches only for the codes 'O' and 'T'. Any other code keeps
        /// the starting value as the base that the protocol is appended to.
        /// </summary>
        string obterEnderecoSistema() {
            string insDominio = a.gv.꽵();

            switch (꾋꼴.꼨()) {
                case 'O':
                    insDominio = a.gv.꾕꼽();
                    break;
                case 'T':
                    insDominio = a.gv.꾕꼡();
                    break;
            }
            return insDominio;
        }

        /// <summary>
        /// Runs getConfigReinf and, when it succeeds, creates 꾋꽗 only if caminhoCertificado differs
        /// from its starting value. An unchanged value returns Error, and a configuration error is
        /// returned as is, leaving 꾋꽗 unset.
        /// </summary>
        GeneralReturns hasErrors() {

            string caminhoCertificado = a.gv.꽵();
            string senhaCertificado = a.gv.꽵();
            var errorConfig = getConfigReinf(ref senhaCertificado, ref caminhoCertificado);

            if (errorConfig == GeneralReturns.Success) {
                if (caminhoCertificado != a.gv.꽵()) {
                    꾋꽗 = new atendimento.Transmissao.Reinf.Retorno.ReinfProcessadorRetorno(꽰(), 꼲(), base.꽇(), 꾋꼴, caminhoCertificado);
                } else {
                    return GeneralReturns.Error;
                }
            }
            return errorConfig;
        }

        private GeneralReturns getConfigReinf(ref string caminhoCertificado, ref string senhaCertificado) {

            string jsonConfigReinf;
            var returnResult = GeneralReturns.Error;

            // An empty filter returns Error without logging. Otherwise each row's column name is
            // upper-cased and has a.gv.꾈꼳() replaced before the comparison, and a later matching
            // row overwrites an earlier one.
            if (((global::꽀.DadosAcaoServico)꽿꾆).Filtro().Length > 0) {
                try {
                    global::꽀.RegistroColunasJson paramReinf = Newtonsoft.Json.JsonConvert.DeserializeObject<global::꽀.RegistroColunasJson>(((global::꽀.DadosAcaoServico)꽿꾆).Filtro());
                    foreach (global::꽀.ColunaValorJson row in paramReinf.꼾꼜) {
                        jsonConfigReinf = row.꼾꾒.ToUpper().Replace(a.gv.꾈꼳(), a.gv.꽵());
                        if (jsonConfigReinf == a.gv.꾃꽱()) {
                            caminhoCertificado = row.꼾꽞.ToString();
                        }

                        if (jsonConfigReinf == a.gv.꾕꽴()) {
                            senhaCertificado = row.꼾꽞.ToString();
                        }
                    }

                    // Success is set only after every row has been read. A deserialization
                    // failure, or a null result whose rows cannot be walked, is logged with 꾋꼴.꽀()
                    // and leaves Error.
                    returnResult = GeneralReturns.Success;
                } catch (Exception exc) {
                    꼲().GravarLog(a.gv.꾕꼯() + 꾋꼴.꽀().ToString() + a.gv.꾅꽺() + exc.Message, 1, 0, SolutionCodes.None);
                }
            }
            return returnResult;
        }

        private GeneralReturns enviarRequisicao(X509Certificate2 certificado, string insDominio) {

            GeneralReturns loteReturn = GeneralReturns.Error;
            string insExecucao = insDominio + 꾋꽗.GetProtocolo();

            try {
                ServicePointManager.Expect100Continue = false;

                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(insExecucao);
                httpWebRequest.MaximumAutomaticRedirections = 4;
                httpWebRequest.MaximumResponseHeadersLength = 4;
                // The timeout is in milliseconds, so the request is given 60 seconds.
                httpWebRequest.Timeout = 60000;
                httpWebRequest.ClientCertificates.Add(certificado);
                httpWebRequest.Method = a.gv.꽃꽻();
                httpWebRequest.ContentType = a.gv.꾕꼶();
                httpWebRequest.Accept = a.gv.꼴꼾();

                if (global::꽀.DadosProxyServico.UtilizaProxy) {
                    WebProxy wProxy = new WebProxy(global::꽀.DadosProxyServico.EnderecoProxy, global::꽀.DadosProxyServico.Porta);
                    wProxy.Credentials = new NetworkCredential(global::꽀.DadosProxyServico.Usuario, global::꽀.DadosProxyServico.Senha);
                    httpWebRequest.Proxy = wProxy;
                }

                // GetResponse throws WebException for non-success statuses, so this path normally
                // sees 2xx replies. The filtered catch below handles error statuses that still
                // carry a response.
                HttpWebResponse respStatusCode = (HttpWebResponse)httpWebRequest.GetResponse();
                // The framework's status name is parsed into ReinfHttpStatusCode by name, so the
                // value is matched only through an enum member with the same name. Here a name
                // that is not found throws and lands in the general catch as Error.
                ReinfHttpStatusCode statusCode = (ReinfHttpStatusCode)Enum.Parse(typeof(ReinfHttpStatusCode), respStatusCode.StatusCode.ToString());
                loteReturn = GetReinfReturn(statusCode);
                updateStatusReinf(loteReturn, respStatusCode);
                respStatusCode.Close();
            } catch (WebException WebExc) when (WebExc.Response is HttpWebResponse) {
                ReinfHttpStatusCode statusCode = (ReinfHttpStatusCode)Enum.Parse(typeof(ReinfHttpStatusCode), ((HttpWebResponse)WebExc.Response).StatusCode.ToString());
                loteReturn = GetReinfReturn(statusCode);
                updateStatusReinf(loteReturn, (HttpWebResponse)WebExc.Response);
                WebExc.Response.Close();
            } catch (Exception exc) {
                loteReturn = GeneralReturns.Error;
                꼲().GravarLog(a.gv.꾕꼿() + 꾋꼴.꽀().ToString() + a.gv.꾅꽺() + exc.Message, 1, 0, SolutionCodes.None);
            }

            return loteReturn;
        }

        /// <summary>
        /// Any member not listed stays Error. For example, NotFound gives RecordNotFound, and
        /// TooManyRequests gives ErrorExcessoConexoesEFDReinf, which TransmitirReinf turns into a
        /// retry.
        /// </summary>
        GeneralReturns GetReinfReturn(ReinfHttpStatusCode reinfStatusCode) {
            GeneralReturns loteReturn = GeneralReturns.Error;
            switch (reinfStatusCode) {
                case ReinfHttpStatusCode.OK:
                    loteReturn = GeneralReturns.Success;
                    break;

                case ReinfHttpStatusCode.NotFound:
                    loteReturn = GeneralReturns.RecordNotFound;
                    break;

                case ReinfHttpStatusCode.UnprocessableEntity:
                    loteReturn = GeneralReturns.ErrorOcorrenciasEFDReinf;
                    break;

                case ReinfHttpStatusCode.TooManyRequests:
                    loteReturn = GeneralReturns.ErrorExcessoConexoesEFDReinf;
                    break;

                case ReinfHttpStatusCode.SSLCertificateError:
                case ReinfHttpStatusCode.SSLCertificateRequired:
                    loteReturn = GeneralReturns.ErrorCertificadoEFDReinf;
                    break;

                case ReinfHttpStatusCode.InternalServerError:
                    loteReturn = GeneralReturns.Error;
                    break;

                case ReinfHttpStatusCode.ServiceUnavailable:
                    loteReturn = GeneralReturns.ErrorServicoIndisponivelEFDReinf;
                    break;
            }
            return loteReturn;
        }

        GeneralReturns updateStatusReinf(GeneralReturns loteReturn, HttpWebResponse respStatusCode) {
            // The body is read and handed to 꾋꽗 only for Success, ErrorOcorrenciasEFDReinf and
            // Error. For the not-found, rate-limit, certificate and unavailable results, no reply
            // is stored.
            if (loteReturn == GeneralReturns.Success || loteReturn == GeneralReturns.ErrorOcorrenciasEFDReinf || loteReturn == GeneralReturns.Error) {
                꾋꽗.SetXmlRetorno(this.lerResposta(respStatusCode));
            }
            return loteReturn;
        }

        string lerResposta(HttpWebResponse respStatusCode) {
            // Reads the whole body with the reader's default UTF-8 decoding, then closes the
            // reader and the stream. The caller closes the response itself.
            Stream statusCode = respStatusCode.GetResponseStream();
            StreamReader reader1 = new StreamReader(statusCode);
            string response = reader1.ReadToEnd().ToString();
            reader1.Close();
            statusCode.Close();

            return response;
        }
    }
}
