/*
 * Sends one Reinf event to the web service and turns the HTTP answer into a GeneralReturns value
 * for the caller. Execute builds the transmission first. PrepareBatch then reads the event codes
 * from the message filter, loads the event and has ReinfBatch sign it and build the body. Transmit
 * posts that body with the client certificate to the URL for the transmission's environment, maps
 * the HTTP status and keeps the answer text on the batch. Execute then has the batch read that
 * text, logs the send when the event is in processing, and returns Success, Error or RetryRequest.
 */
using Common;
using Constants;
using ReinfData;
using ReinfTransfer;
using atendimento.Enums;
using atendimento.Transmissao.Reinf;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace ReinfServices
{
    public class ReinfSendService : ReinfTransmitter
    {
        /// <summary>
        /// Created by PrepareBatch. Post, StoreResponse and the read in Execute all use it, so they
        /// run only after PrepareBatch has succeeded.
        /// </summary>
        private ReinfBatch batch;

        public GeneralReturns Execute()
        {
            // The transmission must exist before PrepareBatch, since the event and the batch are
            // built around it.
            Transmission = new ReinfTransmission(Connection, CurrentMessage.DataHoraProximaConsultaOperation());
            if (PrepareBatch() == GeneralReturns.Error)
            {
                return GeneralReturns.Error;
            }
            GeneralReturns result = Transmit();
            // An unavailable service or too many connections asks for a retry. Size, media-type
            // and certificate errors fail at once without reading any answer.
            switch (result)
            {
                case atendimento.Enums.GeneralReturns.ErrorServicoIndisponivelEFDReinf:
                case atendimento.Enums.GeneralReturns.ErrorExcessoConexoesEFDReinf:
                    return GeneralReturns.RetryRequest;
                case atendimento.Enums.GeneralReturns.ErrorDiferenteDeXMLEFDReinf:
                case atendimento.Enums.GeneralReturns.ErrorMaiorQuePermitidoEFDReinf:
                case atendimento.Enums.GeneralReturns.ErrorCertificadoEFDReinf:
                    return GeneralReturns.Error;
                // Success and plain Error both reach here, and StoreResponse has already saved the
                // answer text for both when one was read. For example, a 422 answer maps to Error
                // and its body is parsed; a RejeitadoPossuiOcorrencias code then records the
                // occurrences and keeps Error.
                default:
                    {
                        // Codes other than the three listed keep the result Transmit returned.
                        // When the post failed with no answer, Response is null, so ReadResponse
                        // logs the parse failure and returns SemTag, and Error is kept.
                        switch (batch.ReadResponse())
                        {
                            case ReinfCdResposta.EmProcessamento:
                                {
                                    // The send is logged only for EmProcessamento, after
                                    // ReadResponse has set the event protocol that the log row
                                    // carries.
                                    ReinfOperationLog.RegisterSending(Connection, Logger, batch);
                                    result = GeneralReturns.Success;
                                    break;
                                }
                            case ReinfCdResposta.RejeitadoPossuiOcorrencias:
                            case ReinfCdResposta.ErroInterno:
                                {
                                    result = GeneralReturns.Error;
                                    break;
                                }
                        }
                        return result;
                    }
            }
        }

        private atendimento.Enums.GeneralReturns Transmit()
        {
            string url = GetUrl();
            return Post(Transmission.GetCertificate().GetCertificado(), url);
        }

        /// <summary>
        /// Only environments 'O' and 'T' have a URL; any other value returns StringTable.NoValue().
        /// </summary>
        private string GetUrl()
        {
            string url = StringTable.NoValue();
            switch (Transmission.GetEnvironment())
            {
                case 'O':
                    url = StringTable.UrlEnvironmentO();
                    break;
                case 'T':
                    url = StringTable.UrlEnvironmentT();
                    break;
            }
            return url;
        }

        /// <summary>
        /// Returns Error when the filter cannot be read or the event fails to load. Otherwise it
        /// returns the batch's Prepare result, which is Error when signing fails.
        /// </summary>
        private GeneralReturns PrepareBatch()
        {
            int firstCode = 0;
            int secondCode = 0;
            string url = StringTable.NoValue();
            if (ReadParameters(ref url, ref firstCode, ref secondCode) == GeneralReturns.Success)
            {
                ReinfEvent reinfEvent = new ReinfEvent(Connection, Logger, Transmission, firstCode, secondCode);
                if (reinfEvent.Load() == atendimento.Enums.GeneralReturns.Success)
                {
                    batch = new ReinfBatch(Connection, Logger, Transmission, reinfEvent);
                    return batch.Prepare();
                }
                else
                {
                    return atendimento.Enums.GeneralReturns.Error;
                }
            }
            else
            {
                return atendimento.Enums.GeneralReturns.Error;
            }
        }

        /// <summary>
        /// Reads the current message's JSON filter as a ParameterList and picks out values by name.
        /// An empty filter, bad JSON or a non-numeric code value returns Error. Unknown names are
        /// ignored, and missing names leave the ref values unchanged.
        /// </summary>
        private GeneralReturns ReadParameters(ref string url, ref int firstCode, ref int secondCode)
        {
            if (((global::꽀.DadosAcaoServico)CurrentMessage).Filtro().Length > 0)
            {
                try
                {
                    ParameterList parameters = JsonConvert.DeserializeObject<ParameterList>(((global::꽀.DadosAcaoServico)CurrentMessage).Filtro());
                    foreach (Parameter parameter in parameters.Items)
                    {
                        // The incoming name is upper-cased before the prefix is removed, so the
                        // prefix and the names compared below match only in their upper-case form.
                        string name = parameter.Name.ToUpper().Replace(StringTable.ParameterPrefix(), StringTable.NoValue());
                        if (name == StringTable.ParameterUrl())
                        {
                            url = parameter.Value.ToString();
                        }
                        else if (name == StringTable.ParameterFirstCode())
                        {
                            firstCode = Convert.ToInt32(parameter.Value.ToString());
                        }
                        else if (name == StringTable.ParameterSecondCode())
                        {
                            secondCode = Convert.ToInt32(parameter.Value.ToString());
                        }
                    }
                    return GeneralReturns.Success;
                }
                catch (Exception ex)
                {
                    Logger.GravarLog(StringTable.ReadParametersError() + Transmission.GetCode().ToString() + StringTable.MessageSeparator() + ex.Message, 1, 0, SolutionCodes.None);
                }
            }
            return GeneralReturns.Error;
        }

        /// <summary>
        /// Posts RequestBody as UTF-8 and returns the status mapped by ReadResponse. This also
        /// holds for an HTTP error answer, which arrives as a WebException carrying the response.
        /// </summary>
        private GeneralReturns Post(X509Certificate2 certificate, string address)
        {
            GeneralReturns result = GeneralReturns.Error;
            string url = address;
            try
            {
                byte[] content = Encoding.UTF8.GetBytes(batch.RequestBody);
                // Expect100Continue is a process-wide ServicePointManager setting, so turning it
                // off here also affects other requests in the process.
                ServicePointManager.Expect100Continue = false;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.MaximumAutomaticRedirections = 4;
                request.MaximumResponseHeadersLength = 4;
                // The timeout is 60000 ms, one minute. The transmission's certificate is attached
                // as the TLS client certificate.
                request.Timeout = 60000;
                request.ClientCertificates.Add(certificate);
                request.ContentLength = content.Length;
                request.Method = StringTable.HttpMethod();
                request.ContentType = StringTable.ContentType();
                request.Accept = StringTable.AcceptType();
                // Proxy address, port and credentials come from the static 꽀.DadosProxyServico
                // settings, and only when UtilizaProxy is set.
                if (global::꽀.DadosProxyServico.UtilizaProxy)
                {
                    WebProxy proxy = new WebProxy(global::꽀.DadosProxyServico.EnderecoProxy, global::꽀.DadosProxyServico.Porta);
                    proxy.Credentials = new NetworkCredential(global::꽀.DadosProxyServico.Usuario, global::꽀.DadosProxyServico.Senha);
                    request.Proxy = proxy;
                }
                // ContentLength is already set, so exactly the encoded byte count is written and
                // the stream closed before GetResponse is called.
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(content, 0, content.Length);
                requestStream.Close();
                result = ReadResponse((HttpWebResponse)request.GetResponse());
            }
            catch (WebException webException)
            {
                // A timeout, DNS or proxy failure gives no Response, so it is logged as an error.
                HttpWebResponse errorResponse = (HttpWebResponse)webException.Response;
                if (errorResponse == null)
                {
                    result = GeneralReturns.Error;
                    Logger.GravarLog(StringTable.SendError() + Transmission.GetCode().ToString() + StringTable.MessageSeparator() + webException.Message, 1, 0, SolutionCodes.None);
                }
                else
                {
                    result = ReadResponse(errorResponse);
                }
            }
            catch (Exception ex)
            {
                // Also covers exceptions from WebRequest.Create, the proxy setup or writing the
                // body, each logged with the transmission code.
                result = GeneralReturns.Error;
                Logger.GravarLog(StringTable.SendError() + Transmission.GetCode().ToString() + StringTable.MessageSeparator() + ex.Message, 1, 0, SolutionCodes.None);
            }
            return result;
        }

        /// <summary>
        /// Maps the response's status, stores the response and closes it, also when either step throws.
        /// </summary>
        private GeneralReturns ReadResponse(HttpWebResponse response)
        {
            try
            {
                // Enum.Parse uses the status name, so any HttpStatusCode name not defined in
                // ReinfHttpStatusCode throws; on a success answer Post logs it as a generic error.
                ReinfHttpStatusCode status = (ReinfHttpStatusCode)Enum.Parse(typeof(ReinfHttpStatusCode), response.StatusCode.ToString());
                GeneralReturns result = ToGeneralReturn(status);
                StoreResponse(result, response);
                return result;
            }
            finally
            {
                response.Close();
            }
        }

        /// <summary>
        /// Only Created counts as Success. UnprocessableEntity, InternalServerError and any member
        /// not listed stay Error; the other listed statuses map to their own specific errors.
        /// </summary>
        private GeneralReturns ToGeneralReturn(ReinfHttpStatusCode status)
        {
            GeneralReturns result = GeneralReturns.Error;
            switch (status)
            {
                case atendimento.Transmissao.Reinf.ReinfHttpStatusCode.Created:
                    result = atendimento.Enums.GeneralReturns.Success;
                    break;
                case atendimento.Transmissao.Reinf.ReinfHttpStatusCode.PayloadTooLarge:
                    result = atendimento.Enums.GeneralReturns.ErrorMaiorQuePermitidoEFDReinf;
                    break;
                case atendimento.Transmissao.Reinf.ReinfHttpStatusCode.UnsupportedMediaType:
                    result = atendimento.Enums.GeneralReturns.ErrorDiferenteDeXMLEFDReinf;
                    break;
                case atendimento.Transmissao.Reinf.ReinfHttpStatusCode.TooManyRequests:
                    result = atendimento.Enums.GeneralReturns.ErrorExcessoConexoesEFDReinf;
                    break;
                case atendimento.Transmissao.Reinf.ReinfHttpStatusCode.SSLCertificateError:
                case atendimento.Transmissao.Reinf.ReinfHttpStatusCode.SSLCertificateRequired:
                    result = atendimento.Enums.GeneralReturns.ErrorCertificadoEFDReinf;
                    break;
                case atendimento.Transmissao.Reinf.ReinfHttpStatusCode.UnprocessableEntity:
                case atendimento.Transmissao.Reinf.ReinfHttpStatusCode.InternalServerError:
                    result = atendimento.Enums.GeneralReturns.Error;
                    break;
                case atendimento.Transmissao.Reinf.ReinfHttpStatusCode.ServiceUnavailable:
                    result = atendimento.Enums.GeneralReturns.ErrorServicoIndisponivelEFDReinf;
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Only Success and Error answers have their text saved on the batch. For the other mapped
        /// errors Response stays as it was, and Execute returns before reading it.
        /// </summary>
        private GeneralReturns StoreResponse(GeneralReturns result, HttpWebResponse response)
        {
            if (
                                (result == GeneralReturns.Success) ||
                                (result == GeneralReturns.Error)
                            )
            {
                batch.Response = ReadResponseText(response);
            }
            return result;
        }

        /// <summary>
        /// The body is read to the end with StreamReader's default UTF-8 decoding. Reader and
        /// stream are closed here; the response itself is closed by ReadResponse's finally.
        /// </summary>
        private string ReadResponseText(HttpWebResponse response)
        {
            Stream responseStream = response.GetResponseStream();
            StreamReader reader = new StreamReader(responseStream);
            string text = reader.ReadToEnd().ToString();
            reader.Close();
            responseStream.Close();
            return text;
        }
    }
}
