/*
 * Sends one DeRE informative to the remote service over HTTP. Executar first authenticates in
 * three steps: it parses the OAuth parameters, authenticates a TipoDeRE, then builds a
 * TransmissorRequestDeRE that loads the stored file and produces the body. It then posts that body
 * with a bearer token and maps the HTTP status to a GeneralReturns. Overload statuses become
 * RetryRequest, size or media-type rejections become Error, and otherwise the reply XML is parsed
 * through the request object. The pTransmissorRequestDeRE field is set during authentication and
 * read by every later step, so the order inside Executar is required.
 */
using atendimento.Enums;
using atendimento.Transmissao.DeRE;
using FrameworkTecnologia.TorreTro.Comunicacao.DeRE;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace FrameworkTecnologia.TorreTro.Transmissao.DeRE
{
    public class TransmissorDeREWebService : TransmissorDeREBase
    {
        /// <summary>
        /// Null until AutenticarTransmissor creates it; the URL lookup, the send and the reply
        /// parsing all dereference it.
        /// </summary>
        private TransmissorRequestDeRE pTransmissorRequestDeRE;

        public GeneralReturns Executar()
        {
            // Built per run from the connection and product; later steps read iCdLote for log
            // texts and iIdEmpresa for the token lookup and envelope.
            this.oTransmissorUtilsDeRE = new TransmissorUtilsDeRE(FncConexao(), oParametros.Produto);
            if (AutenticarTransmissor() == GeneralReturns.Error)
            {
                return GeneralReturns.Error;
            }

            // The two overload codes come from 503 and 429 and are turned into a retry; 413 and
            // 415 are final errors.
            GeneralReturns oRetorno = EnviarRequisicao();
            switch (oRetorno)
            {
                case GeneralReturns.ErrorServicoIndisponivelEFDReinf:
                case GeneralReturns.ErrorExcessoConexoesEFDReinf:
                    return GeneralReturns.RetryRequest;

                case GeneralReturns.ErrorMaiorQuePermitidoEFDReinf:
                case GeneralReturns.ErrorDiferenteDeXMLEFDReinf:
                    return GeneralReturns.Error;

                default:
                    // For Success and plain Error the reply body is already stored in strRetorno.
                    // EmProcessamento writes a log row and gives Success, and a rejection or
                    // internal error gives Error. Any other code, including SemTag when parsing
                    // failed, keeps the send result.
                    switch (pTransmissorRequestDeRE.ReceberResponse())
                    {
                        case DeRECdResposta.EmProcessamento:
                            TransmissorLoggerDeRE.Log(FncConexao(), FncLogDB(), pTransmissorRequestDeRE);
                            oRetorno = GeneralReturns.Success;
                            break;

                        case DeRECdResposta.RejeitadoPossuiOcorrencias:
                        case DeRECdResposta.ErroInterno:
                            oRetorno = GeneralReturns.Error;
                            break;
                    }
                    return oRetorno;
            }
        }

        /// <summary>
        /// Reached from the base ObterClientId on a 429; does nothing until the request and its
        /// TipoDeRE exist.
        /// </summary>
        protected override void GravarMensagem(string pstrMensagem)
        {
            if (pTransmissorRequestDeRE == null || pTransmissorRequestDeRE.oTipoDeRE == null)
            {
                return;
            }
            pTransmissorRequestDeRE.oTipoDeRE.StrStatusEventoExterno = pstrMensagem;
        }

        private GeneralReturns EnviarRequisicao()
        {
            // An empty URL is not checked here; WebRequest.Create then fails inside the send and
            // is logged as Error.
            string strUrlTransmissao = ObterUrlTransmissao();
            return EnviarRequisicao(strUrlTransmissao);
        }

        /// <summary>
        /// Picks the endpoint from the environment code on the TipoDeRE: 'P' and 'T' map to the two
        /// configured URLs, and any other code yields the empty text.
        /// </summary>
        private string ObterUrlTransmissao()
        {
            string strUrlReinf = Textos.strVazio;
            switch (pTransmissorRequestDeRE.oTipoDeRE.iTipoAmbiente)
            {
                case 'P':
                    strUrlReinf = Textos.strUrlREINFProducao;
                    break;

                case 'T':
                    strUrlReinf = Textos.strUrlREINFTeste;
                    break;
            }
            return strUrlReinf;
        }

        /// <summary>
        /// Authentication chain: the OAuth parameters give the company id and environment that
        /// build a TipoDeRE. Success is returned only when both that object and the new
        /// TransmissorRequestDeRE succeed. The defaults 0 and 'P' stay for any attribute the
        /// parameters lack.
        /// </summary>
        private GeneralReturns AutenticarTransmissor()
        {
            int oIdEmpresa = 0;
            char oTipoAmbiente = 'P';
            string strBearerToken = Textos.strVazio;
            TipoDeRE oTipoDeRE;
            GeneralReturns oRetorno = GeneralReturns.Error;
            if (AutenticarTransmissor(ref strBearerToken, ref oIdEmpresa, ref oTipoAmbiente) == GeneralReturns.Success)
            {
                oTipoDeRE = new TipoDeRE(FncConexao(), FncLogDB(), oTransmissorUtilsDeRE, oIdEmpresa, oTipoAmbiente);
                if (oTipoDeRE.AutenticarTransmissor() == GeneralReturns.Success)
                {
                    pTransmissorRequestDeRE = new TransmissorRequestDeRE(FncConexao(), FncLogDB(), oTransmissorUtilsDeRE, oTipoDeRE);
                    oRetorno = pTransmissorRequestDeRE.AutenticarTransmissor();
                }
                else
                {
                    oRetorno = GeneralReturns.Error;
                }
            }
            else
            {
                oRetorno = GeneralReturns.Error;
            }
            return oRetorno;
        }

        /// <summary>
        /// Deserializes DadosOAuth and matches each attribute name, upper-cased and with
        /// Textos.strArray removed, against three keys; unknown names are skipped. Empty DadosOAuth
        /// returns Error without parsing. A JSON or conversion failure, such as a non-numeric
        /// company id or an empty environment value where [0] throws, is logged with the batch code
        /// and returns Error.
        /// </summary>
        private GeneralReturns AutenticarTransmissor(ref string pstrBearerToken, ref int oIdEmpresa, ref char oTipoAmbiente)
        {
            string strBearerToken;

            GeneralReturns oRetorno = GeneralReturns.Error;
            if (oParametros.DadosOAuth.Length > 0)
            {
                try
                {
                    ConexaoLogDeRELog oAuthenticationTransmissionModel = Newtonsoft.Json.JsonConvert.DeserializeObject<ConexaoLogDeRELog>(oParametros.DadosOAuth);
                    foreach (ConexaoLogDeRELogAttr oAuthModel in oAuthenticationTransmissionModel.Attributes)
                    {
                        strBearerToken = oAuthModel.Name.ToUpper().Replace(Textos.strArray, Textos.strVazio);
                        if (strBearerToken == Textos.strClienteId)
                        {
                            pstrBearerToken = oAuthModel.Value.ToString();
                            continue;
                        }

                        if (strBearerToken == Textos.strConId)
                        {
                            oIdEmpresa = Convert.ToInt32(oAuthModel.Value.ToString());
                            continue;
                        }

                        if (strBearerToken == Textos.strTipoAmbiente)
                        {
                            // Only the first character is kept, so a value starting with T selects
                            // the test URL later.
                            oTipoAmbiente = oAuthModel.Value.ToString()[0];
                            continue;
                        }
                    }
                    oRetorno = GeneralReturns.Success;
                }
                catch (Exception ex)
                {
                    FncLogDB().GravarLog(Textos.strErroEfdReinfAutenticarTransmissor + this.oTransmissorUtilsDeRE.iCdLote.ToString() + Textos.strMensagem + ex.Message, 1, 0, SolutionCodes.None);
                }
            }
            return oRetorno;
        }

        /// <summary>
        /// Gets a token and sends. If the service answered 401, it asks for the token again and,
        /// when a non-empty one comes back, resends and returns that second result. The second
        /// call's 401 flag is not acted on, so there is at most one resend.
        /// </summary>
        private GeneralReturns EnviarRequisicao(string pstrUrlTransmissao)
        {
            string strCertificadoUmbraBase64 = pstrUrlTransmissao;
            string strClientId = base.ObterClientId();
            // Without a token no request is made; the batch code is logged and Error returned.
            if (string.IsNullOrEmpty(strClientId))
            {
                FncLogDB().GravarLog(Textos.strClienteIdNaoCarregado + this.oTransmissorUtilsDeRE.iCdLote.ToString(), 1, 0, SolutionCodes.None);

                return GeneralReturns.Error;
            }

            // The out flag is set only by a 401 answer carried in a WebException.
            GeneralReturns oRetorno = EnviarRequisicao(strCertificadoUmbraBase64, strClientId, out bool bRenovarToken);
            if (bRenovarToken)
            {
                String strClientIdAlterado = base.ObterClientId();
                if (!string.IsNullOrEmpty(strClientIdAlterado))
                {
                    FncLogDB().GravarLog(Textos.strEfdReinfTokenAlteradoCarregadoImediatamente + this.oTransmissorUtilsDeRE.iCdLote.ToString() + Textos.strEfdReinfTokenAlteradoComplemento, 1, 0, SolutionCodes.None);

                    oRetorno = EnviarRequisicao(strCertificadoUmbraBase64, strClientIdAlterado, out bRenovarToken);
                }
            }
            return oRetorno;
        }

        /// <summary>
        /// Posts the XML body once with a 60-second timeout. Statuses are mapped the same way
        /// whether GetResponse returns or throws a WebException that carries a response, so 4xx and
        /// 5xx answers still reach ValidarRetornoEnvioRequisicao. Only a 401 sets pbRenovarToken.
        /// </summary>
        private GeneralReturns EnviarRequisicao(string pstrUrlTransmissao, string pstrClientId, out bool pbRenovarToken)
        {
            GeneralReturns oRetorno = GeneralReturns.Error;
            pbRenovarToken = false;
            try
            {
                byte[] bDataAssinado = Encoding.UTF8.GetBytes(pTransmissorRequestDeRE.strXMLEnvio);
                // ServicePointManager settings are process-wide, so this affects later requests
                // from the process too, not only this one.
                ServicePointManager.Expect100Continue = false;
                HttpWebRequest oWebRequest = (HttpWebRequest)WebRequest.Create(pstrUrlTransmissao);
                oWebRequest.MaximumAutomaticRedirections = 4;
                oWebRequest.MaximumResponseHeadersLength = 4;
                oWebRequest.Timeout = 60000;
                oWebRequest.ContentLength = bDataAssinado.Length;
                oWebRequest.Method = Textos.strPost;
                oWebRequest.ContentType = Textos.strApplicationJson;
                oWebRequest.Accept = Textos.strResultsText;
                // The token is sent as a bearer Authorization header; the service's 401 triggers
                // the single resend in the caller.
                oWebRequest.Headers.Add(Textos.strEfdReinfAuthorization, Textos.strBearer + pstrClientId);

                // Proxy host, port and credentials come from global settings and are applied only
                // when HabilitarProxy is set.
                if (GlobalFrameworkTecnologia.HabilitarProxy)
                {
                    WebProxy ProxyObject = new WebProxy(GlobalFrameworkTecnologia.Host, GlobalFrameworkTecnologia.Porta);
                    ProxyObject.Credentials = new NetworkCredential(GlobalFrameworkTecnologia.Usuario, GlobalFrameworkTecnologia.Senha);
                    oWebRequest.Proxy = ProxyObject;
                }

                Stream newStream = oWebRequest.GetRequestStream();
                newStream.Write(bDataAssinado, 0, bDataAssinado.Length);
                newStream.Close();
                HttpWebResponse oWebResponse = (HttpWebResponse)oWebRequest.GetResponse();
                // Enum.Parse by name requires the HttpStatusCode name to exist in
                // DeREHttpStatusCode; an unknown name throws ArgumentException, which the general
                // catch below logs as Error.
                DeREHttpStatusCode oHttpStatusCode = (DeREHttpStatusCode)Enum.Parse(typeof(DeREHttpStatusCode), oWebResponse.StatusCode.ToString());
                oRetorno = ValidarRetornoEnvioRequisicao(oHttpStatusCode);
                // Validation decides the result first; the body is then read into the request only
                // for Success or Error, and the result passes through unchanged.
                oRetorno = ProcessarResponseEnvioRequisicao(oRetorno, oWebResponse);
                oWebResponse.Close();
            }
            catch (WebException ex)
            {
                // With no response (DNS, timeout) ex.Response is null; the error is logged and
                // returned.
                if (ex.Response == null)
                {
                    FncLogDB().GravarLog(Textos.strErroEfdReinfWebService + this.oTransmissorUtilsDeRE.iCdLote.ToString() + Textos.strMensagem + ex.Message, 1, 0, SolutionCodes.None);
                    return GeneralReturns.Error;
                }
                DeREHttpStatusCode oHttpStatusCode = (DeREHttpStatusCode)Enum.Parse(typeof(DeREHttpStatusCode), ((HttpWebResponse)ex.Response).StatusCode.ToString());
                pbRenovarToken = oHttpStatusCode == DeREHttpStatusCode.Unauthorized;
                oRetorno = ValidarRetornoEnvioRequisicao(oHttpStatusCode);
                oRetorno = ProcessarResponseEnvioRequisicao(oRetorno, (HttpWebResponse)ex.Response);
            }
            catch (Exception ex)
            {
                // Any other failure, such as an empty URL or a stream error, is logged with the
                // batch code and leaves pbRenovarToken false.
                oRetorno = GeneralReturns.Error;
                FncLogDB().GravarLog(Textos.strErroEfdReinfWebService + this.oTransmissorUtilsDeRE.iCdLote.ToString() + Textos.strMensagem + ex.Message, 1, 0, SolutionCodes.None);
            }

            return oRetorno;
        }

        /// <summary>
        /// Maps 201 to Success, 413 and 415 to the size and media-type errors, and 429 and 503 to
        /// the two overload codes that Executar turns into RetryRequest. 422, 500 and any status
        /// not listed, 401 included, stay Error.
        /// </summary>
        private GeneralReturns ValidarRetornoEnvioRequisicao(DeREHttpStatusCode pDeREHttpStatusCode)
        {
            GeneralReturns oRetorno = GeneralReturns.Error;

            switch (pDeREHttpStatusCode)
            {
                case DeREHttpStatusCode.Created:
                    oRetorno = GeneralReturns.Success;
                    break;

                case DeREHttpStatusCode.PayloadTooLarge:
                    oRetorno = GeneralReturns.ErrorMaiorQuePermitidoEFDReinf;
                    break;

                case DeREHttpStatusCode.UnsupportedMediaType:
                    oRetorno = GeneralReturns.ErrorDiferenteDeXMLEFDReinf;
                    break;

                case DeREHttpStatusCode.TooManyRequests:
                    oRetorno = GeneralReturns.ErrorExcessoConexoesEFDReinf;
                    break;

                case DeREHttpStatusCode.UnprocessableEntity:
                case DeREHttpStatusCode.InternalServerError:
                    oRetorno = GeneralReturns.Error;
                    break;

                case DeREHttpStatusCode.ServiceUnavailable:
                    oRetorno = GeneralReturns.ErrorServicoIndisponivelEFDReinf;
                    break;
            }
            return oRetorno;
        }

        /// <summary>
        /// For the size, media-type and overload codes strRetorno is left untouched, and Executar
        /// returns before parsing it.
        /// </summary>
        private GeneralReturns ProcessarResponseEnvioRequisicao(GeneralReturns pGeneralReturnsValidacao, HttpWebResponse pHttpWebResponse)
        {
            if (pGeneralReturnsValidacao == GeneralReturns.Success || pGeneralReturnsValidacao == GeneralReturns.Error)
            {
                pTransmissorRequestDeRE.strRetorno = LerStringDaResposta(pHttpWebResponse);
            }
            return pGeneralReturnsValidacao;
        }

        /// <summary>
        /// Reads the whole body with StreamReader's default UTF-8 decoding, then closes the reader
        /// and the stream.
        /// </summary>
        private string LerStringDaResposta(HttpWebResponse pHttpWebResponse)
        {
            Stream objStream;
            StreamReader objReader;
            string strLerTagNodeStatus;

            objStream = pHttpWebResponse.GetResponseStream();
            objReader = new StreamReader(objStream);

            strLerTagNodeStatus = objReader.ReadToEnd().ToString();

            objReader.Close();
            objStream.Close();
            return strLerTagNodeStatus;
        }
    }
}
