/*
 * Runs the authenticated exchange with the remote service over HTTP POST. Login posts an
 * authentication message and, on a zero return code, stores the first bank code as the session
 * hash in ServiceConfig. SendRequest then prefixes every payload with that hash, and Post also
 * adds it to the URL. Post reports failure only through the shared ServiceStatus connection-error
 * flag, which both callers read right after posting. When the service answers with an invalid or
 * expired hash, SendRequest logs in again and repeats itself.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using atendimento.Enums;
using TorreTro.BusinessRules;
using TorreTro.Commons;
using TorreTro.Entities;
using TorreTro.Entities.DominioRelacionamento;
using TorreTro.Engines;

namespace TorreTro.Execution
{
    public class CommunicationEngine : SoftwareHouseEngine
    {
        private RoutineConfig msRoutineConfig;

        public RoutineConfig RoutineConfig()
        {
            return this.msRoutineConfig;
        }

        public void RoutineConfig(RoutineConfig value)
        {
            this.msRoutineConfig = value;
        }

        /// <summary>
        /// eType and force are not read. Only a routine whose configured destination is
        /// AtendimentoOnvio attempts authentication; any other destination returns false without
        /// posting.
        /// </summary>
        public override bool Login(DestinationType eType, bool force = false)
        {
            bool _result = false;
            ReturnDataAutenticacao _returnData;
            string xmlStringAutenticacao = "", msAutenticacao = "", _isERPConnected = "";

            if (this.RoutineConfig().DestinationType() == DestinationType.AtendimentoOnvio)
            {
                // The sequential error flag is cleared first and is set again only when the
                // service rejects the credentials.
                ServiceStatus.SetErrorMessageSequential(false);
                try
                {
                    ApiConnection.ConnectApiDorleVex(this.ThrowException());

                    DomainEngine().Status(ExecutionGroupStatus.ConnectingDorleVex);

                    xmlStringAutenticacao = "<Requisicao>" + ServiceConfig.Routine + "</Requisicao><tipoCliente>" + this.ClientType(ServiceConfig.ExecutionType) + "</tipoCliente><banco>" + ServiceConfig.Database + "</banco><softwareHouse>" + ServiceConfig.SoftwareHouse;

                    // Passing true as the authentication flag keeps Post from appending the
                    // current hash to the URL. Passing false for rShow suppresses the slow-call
                    // log.
                    msAutenticacao = this.Post(ServiceConfig.DorleVexUrl, xmlStringAutenticacao, false, true);

                    if (!ServiceStatus.IsConnectionError())
                    {
                        //deserializar o retorno do dorlevex
                        XmlSerializer xSerialize = new XmlSerializer(typeof(ReturnDataAutenticacao));

                        // The response is turned into bytes with Encoding.Default before
                        // deserialization. Only the first retornoAutenticacao entry and its first
                        // bank are read.
                        _returnData = (ReturnDataAutenticacao)xSerialize.Deserialize(new MemoryStream(Encoding.Default.GetBytes(msAutenticacao)));
                        if (_returnData.retornoAutenticacao[0].codigoRetorno == "0")
                        {
                            ServiceConfig.Hash = _returnData.retornoAutenticacao[0].banks[0].code;
                            _result = true;
                            CustomerEngine().SetCustomerInformation("code_msg_geral", 1, 0, SolutionCodes.None);
                            // A successful login sets a 60-second pause, while rejected
                            // credentials and connection errors set 30.
                            ServiceConfig.TimeSleep = 60;
                            // _isERPConnected carries 1 or -1 to the notification in the finally
                            // block. It stays empty after a connection error or an early
                            // exception, and then no notification is sent.
                            _isERPConnected = 1.ToString();
                        }
                        else
                        {
                            ServiceStatus.SetErrorMessageSequential(true);
                            ServiceStatus.SetErrorMessage(_returnData.retornoAutenticacao[0].retornoAtendimentoOnvio);
                            ServiceConfig.TimeSleep = 30;
                            _isERPConnected = (-1).ToString();
                        }
                    }
                    else
                    {
                        CustomerEngine().SetCustomerInformation("code_msg_3", 1, 2, SolutionCodes.None);
                        ServiceConfig.TimeSleep = 30;
                    }
                }
                catch (Exception _exception)
                {
                    CustomerEngine().SetCustomerInformation(_exception.Message + "[Services.AtendimentoOnvio]", 1, 0, SolutionCodes.None);
                }
                finally
                {
                    // Status returns to Started on every path. Any failure while sending the
                    // notification is swallowed, so it cannot replace the login result.
                    DomainEngine().Status( ExecutionGroupStatus.Started);
                    try
                    {
                        if (!String.IsNullOrEmpty(_isERPConnected))
                        {
                            NotificationBusinessRule notificationBusinessRule = new NotificationBusinessRule(this.ThrowException());
                            notificationBusinessRule.ValidateData(4, _isERPConnected, "");
                        }
                    }
                    catch { }
                }
            }

            return _result;
        }

        /// <summary>
        /// returnXml carries the raw response, and xmlReturn stays RequestOk unless the response is
        /// classified as an error.
        /// </summary>
        protected override GeneralReturns SendRequest(string xml, out string returnXml, out XmlReturns xmlReturn)
        {
            // The hash tag is prepended to the payload. Because the authentication flag is false
            // here, Post also appends the same hash to the URL.
            string xmlString = "<hash>" + ServiceConfig.Hash + "</hash>";

            String result = "";
            String errorMessage = "";
            XmlReturns eCoding = XmlReturns.RequestOk;
            GeneralReturns eResult = GeneralReturns.Error;

            result = this.Post(ServiceConfig.DorleVexUrl, xmlString + xml, true, false);

            returnXml = result;

            xmlReturn = XmlReturns.RequestOk;

            if (!ServiceStatus.IsConnectionError())
            {
                // Earlier error state is cleared and the root cause is pointed at the current web
                // service call before the response is classified.
                ApplicationExceptionBusinessRule.ClearError(this.ThrowException());
                ApplicationExceptionBusinessRule.RootCause = this.WebServiceCall;

                eCoding = this.VerifyBasicStructure(result);
                errorMessage = this.VerifyErrorMessage(result);
                // A missing registry counts as success, so a query with no matching record is not
                // reported as a failure.
                if (eCoding == XmlReturns.RegistryNotFound || eCoding == XmlReturns.RequestOk)
                {
                    CustomerEngine().SetCustomerInformation("code_msg_geral_xml_" + xml + "code_msg_geral_xml_1" + result, 1, 0, SolutionCodes.None);

                    eResult = GeneralReturns.Success;
                }
                else if (eCoding == XmlReturns.InvalidHash || eCoding == XmlReturns.ExpiredHash)
                {
                    // After a successful relogin, the call repeats with the new hash and its
                    // outputs replace the ones set above. A failed relogin aborts the request.
                    ServiceStatus.SetReconnecting(true);
                    if (this.Login(DestinationType.DorleVex, false))
                    {
                        eResult = this.SendRequest(xml, out returnXml, out xmlReturn);
                    }
                    else
                    {
                        eResult = GeneralReturns.AbortRequest;
                        this.WebServiceCall.SetErrorMessage("code_msg_geral_relogin");
                    }
                }
                else
                {
                    DomainEngine().Status( ExecutionGroupStatus.WithError);

                    // When no error text can be extracted from the response, the generic failure
                    // code is reported instead, together with the raw response and the request.
                    if (errorMessage.Equals(""))
                    {
                        CustomerEngine().SetCustomerInformation("code_msg_failed", 2, 0, SolutionCodes.None);

                        this.WebServiceCall.SetErrorMessage("code_msg_failed");

                        CustomerEngine().SetCustomerInformation("code_msg_geral_xml_2" + result + "code_msg_geral_xml_1" + xml, 1, 0, SolutionCodes.None);
                    }
                    else
                    {
                        CustomerEngine().SetCustomerInformation(errorMessage, 2, 0, SolutionCodes.None);

                        this.WebServiceCall.SetErrorMessage(errorMessage);

                        CustomerEngine().SetCustomerInformation("code_msg_geral_xml_2" + result + "code_msg_geral_xml_3" + this.ClearXmlErrorMessage(result) + "code_msg_geral_xml_1" + xml, 1, 0, SolutionCodes.None);
                    }

                    // The sequence number extracted from the response is recorded on the call
                    // along with the error message.
                    this.WebServiceCall.SetErrorMessageSequential(this.ExtractSequential(result));
                    xmlReturn = eCoding;
                }

                // The forced-update flag is cleared only after a successful request, so a failing
                // request leaves it set for the next attempt.
                if (eResult == GeneralReturns.Success && ServiceStatus.HasForceAtualizacao())
                {
                    ServiceStatus.EnableForceAtualizacao(false);
                    CustomerEngine().SetCustomerInformation("code_msg_geral_start_sync", 1, 0, SolutionCodes.None);
                }
            }
            else
            {
                // On a connection error, the outcome is whatever SendMail returns.
                eResult = this.SendMail("code_msg_geral_resend");
            }

            return eResult;
        }

        public override string Post(string rServer, string rMessage, bool rShow = true, bool blnAutenticacao = false)
        {
            // Strips the listed markers and characters from the message, then runs FilterMessage
            // over it before sending.
            rMessage = rMessage.Replace("[0x]", "");
            rMessage = rMessage.Replace("\u003d", "");
            rMessage = rMessage.Replace("\u003e", "");
            rMessage = this.FilterMessage(rMessage);

            String rSoapReturn;
            DateTime rInitialDate = DateTime.Now;

            try
            {
                // The hash is appended as a query parameter only for non-authentication calls, and
                // only once a non-empty hash exists.
                if (!blnAutenticacao && ServiceConfig.Hash != null && !ServiceConfig.Hash.Equals(""))
                {
                    rServer = rServer + "?hash=" + ServiceConfig.Hash;
                }

                SoapClient soap = new SoapClient(rServer, SoapClient.EMethod.POST);
                soap.SetContentType("application/x-www-form-urlencoded");
                // The message is sent as the parameter named xml in a form-encoded body, using the
                // configured timeout.
                soap.SetData("xml");
                soap.SetParameter(rMessage);
                soap.SetEncoding(Encoding.UTF8.BodyName);
                soap.SetTimeOut(EngineSettings.PostTimeOut());
                soap.SetUserAgent("1c/8.3");
                rSoapReturn = soap.Send("").ResponseText();

                // The connection-error flag is set on every call: false on success and true on any
                // exception. Callers check the flag rather than the return value, which is empty
                // after a failure.
                ServiceStatus.SetConnectionError(false);
            }
            catch (Exception ex)
            {
                ServiceStatus.SetConnectionError(true);

                rSoapReturn = "";

                CustomerEngine().SetCustomerInformation("code_msg_geral_post_erro" + ex.Message, 2, 0, SolutionCodes.None);
            }

            // Timing is measured whether or not the post failed. With rShow true, calls slower
            // than 3 seconds are logged with their duration, so a 4.2-second call is logged and a
            // 2.9-second one is not.
            if (rShow)
            {
                DateTime rFinalDate = DateTime.Now;
                TimeSpan rDateDiff = rFinalDate - rInitialDate;

                double msgSecond = rDateDiff.TotalSeconds;

                if (msgSecond > 3)
                {
                    CustomerEngine().SetCustomerInformation("code_msg_geral_post_sucesso" + rDateDiff.ToString(), 1, 0, SolutionCodes.None);
                }
            }

            return rSoapReturn;
        }
    }
}
