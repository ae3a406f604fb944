/*
 * Turns one loaded Reinf event into a signed request body, and later reads the service's XML
 * answer back into that event. Prepare must run first. Sign writes the certificate to a temporary
 * file, calls the signer and keeps the signed XML in a private field. BuildRequestBody then wraps
 * that XML in the envelope held in RequestBody. The caller posts RequestBody, stores the answer
 * text in Response and calls ReadResponse, which sets the event's response code, protocol and
 * occurrences and saves the event. The connection, logger, transmission and event are set once by
 * the constructor, since their setters are private.
 */
using ConexoesDBODBC.Sybase;
using atendimento.Enums;
using atendimento.Transmissao.Reinf;
using Common;
using Constants;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using EventLogger = 꽀.LogGrupo;

namespace ReinfData
{
    public class ReinfBatch
    {
        private MultiConexaoSybase connection;
        private EventLogger logger;
        private ReinfTransmission transmission;
        private ReinfEvent reinfEvent;
        /// <summary>
        /// Set only by Sign and read by BuildRequestBody, so it holds a value only after Prepare
        /// has signed successfully.
        /// </summary>
        private string signedXml;
        /// <summary>
        /// Filled from outside with the raw answer text; ReadResponse parses it, so it must be set
        /// before that call.
        /// </summary>
        private string response;
        /// <summary>
        /// Built by BuildRequestBody; it stays null when Prepare returns Error because signing
        /// failed.
        /// </summary>
        private string requestBody;

        /// <summary>
        /// The signer of TalbeRel (007's managed export AssinarXml) that takes the certificate as a
        /// file path and password and returns the signed XML.
        /// </summary>
        public static string SignXml(string certificateFile, string password, string signatureTag, string signatureId, string option1, string option2, string option3)
            => TalbeRel.Exports.AssinarXml(certificateFile, password, signatureTag, signatureId, option1, option2, option3);

        public MultiConexaoSybase Connection
        {
            get { return connection; }
            private set { connection = value; }
        }

        private EventLogger Logger
        {
            get { return logger; }
            set { logger = value; }
        }

        public ReinfTransmission Transmission
        {
            get { return transmission; }
            private set { transmission = value; }
        }

        public ReinfEvent Event
        {
            get { return reinfEvent; }
            private set { reinfEvent = value; }
        }

        private string SignedXml
        {
            get { return signedXml; }
            set { signedXml = value; }
        }

        public string Response
        {
            get { return response; }
            set { response = value; }
        }

        public string RequestBody
        {
            get { return requestBody; }
            private set { requestBody = value; }
        }

        public ReinfBatch(MultiConexaoSybase connection, EventLogger logger, ReinfTransmission transmission, ReinfEvent reinfEvent)
        {
            Connection = connection;
            Logger = logger;
            Transmission = transmission;
            Event = reinfEvent;
        }

        /// <summary>
        /// Returns Error without building a body when Sign fails. Otherwise it returns
        /// BuildRequestBody's result, which is always Success.
        /// </summary>
        public GeneralReturns Prepare()
        {
            GeneralReturns result = GeneralReturns.Error;
            if (Sign() == true)
            {
                result = BuildRequestBody();
            }
            return result;
        }

        private GeneralReturns BuildRequestBody()
        {
            StringBuilder body = new StringBuilder();
            string xml = SignedXml;

            // Both strip tokens are replaced by StringTable.NoValue() before the envelope is
            // added, so only the signed event text is changed, not the envelope pieces appended
            // below.
            xml = xml.Replace(StringTable.StripTokenFirst(), StringTable.NoValue());
            xml = xml.Replace(StringTable.StripTokenSecond(), StringTable.NoValue());

            body.Length = 0;
            body.Append(StringTable.EnvelopeStart1());
            body.Append(StringTable.EnvelopeStart2());
            body.Append(StringTable.EnvelopeStart3());
            // Inscription type and number come from the transmission and are written with ToString
            // between their start and end markers.
            body.Append(StringTable.InscriptionTypeStart() + Transmission.GetInscriptionType().ToString() + StringTable.InscriptionTypeEnd());
            body.Append(StringTable.InscriptionNumberStart() + Transmission.GetInscriptionNumber().ToString() + StringTable.InscriptionNumberEnd());
            body.Append(StringTable.EnvelopeMiddle1());
            body.Append(StringTable.EnvelopeMiddle2());
            // The event id goes into the opening event element just before the signed XML. The
            // four closing pieces follow in fixed order to close the elements opened above.
            body.Append(StringTable.EventStart() + Event.GetEventId() + StringTable.EventStartEnd());
            body.Append(xml);
            body.Append(StringTable.EnvelopeEnd1());
            body.Append(StringTable.EnvelopeEnd2());
            body.Append(StringTable.EnvelopeEnd3());
            body.Append(StringTable.EnvelopeEnd4());

            RequestBody = body.ToString();

            return GeneralReturns.Success;
        }

        /// <summary>
        /// Only storage type 1, a certificate kept as file bytes, is handled. Any other type is not
        /// signed and returns false.
        /// </summary>
        private bool Sign()
        {
            bool signed = true;
            string signatureTag = GetSignatureTag();
            // The temporary file name is the temp folder, the prefix, the transmission code and
            // the extension; for example, code 15 gives temp folder + prefix + "15" + extension.
            string tempPath = Path.GetTempPath();
            int storageType = Transmission.GetCertificate().GetTipoArmazenamento();
            switch (storageType)
            {
                case 1:
                    try
                    {
                        string certificateFile = tempPath + StringTable.TempFilePrefix() + Transmission.GetCode().ToString() + StringTable.TempFileExtension();
                        // The signer takes a file path, not bytes, so the stored certificate bytes
                        // are written out first; a write failure is caught below and makes Sign
                        // return false.
                        File.WriteAllBytes(certificateFile, Transmission.GetCertificate().GetArquivo());
                        try
                        {
                            // The signature tag depends on the event code, and the signature id
                            // comes from the event; the three options are fixed StringTable
                            // values.
                            SignedXml = SignXml(certificateFile, Transmission.GetCertificate().GetSenhaArquivo(), signatureTag, Event.GetSignatureId(), StringTable.SignatureOption1(), StringTable.SignatureOption2(), StringTable.SignatureOption3());
                        }
                        finally
                        {
                            // The file holds the private key, so it is removed whether signing
                            // succeeds or throws.
                            File.Delete(certificateFile);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure in writing, signing or deleting ends here. The log entry
                        // carries the event code and the transmission code reached through the
                        // event.
                        signed = false;
                        Logger.GravarLog(StringTable.SignError() + Event.GetEventCode().ToString() + StringTable.SignErrorDetail() + Event.GetTransmission().GetCode().ToString() + StringTable.MessageSeparator() + ex.Message, 1, 0, atendimento.Enums.SolutionCodes.None);
                    }
                    break;
                default:
                    signed = false;
                    break;
            }
            return signed;
        }

        /// <summary>
        /// Only event codes 2099 and 4099 have a tag; any other code keeps StringTable.NoValue(),
        /// which is still passed to the signer.
        /// </summary>
        private string GetSignatureTag()
        {
            string signatureTag = StringTable.NoValue();
            switch (Event.GetEventCode())
            {
                case 2099:
                    signatureTag = StringTable.SignatureTag2099();
                    break;
                case 4099:
                    signatureTag = StringTable.SignatureTag4099();
                    break;
            }
            return signatureTag;
        }

        /// <summary>
        /// Returns the status code found in Response, or SemTag when no status element exists or
        /// parsing fails before the code is read. Any exception, including one from a null or
        /// non-XML Response, is logged with the transmission code and not rethrown, and the event
        /// is then not saved.
        /// </summary>
        public ReinfCdResposta ReadResponse()
        {
            ReinfCdResposta responseCode = ReinfCdResposta.SemTag;
            try
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml(Response);
                // The XmlNodeList indexer returns null when no element matches, which the null
                // check below relies on.
                XmlNode statusNode = document.GetElementsByTagName(StringTable.ResponseStatusTag())[0];
                if (statusNode != null)
                {
                    // Enum.Parse accepts either a member name or a number; text that is neither
                    // throws and goes to the catch before the event is changed.
                    responseCode = (ReinfCdResposta)Enum.Parse(typeof(ReinfCdResposta), statusNode[StringTable.ResponseCodeTag()].InnerText);
                    Event.SetResponseCode(responseCode);
                    string description = statusNode[StringTable.ResponseDescriptionTag()].InnerText;
                }
                // The protocol is cleared before the switch, so only an EmProcessamento answer
                // leaves the event with a protocol.
                Event.SetProtocol(StringTable.NoValue());
                switch (responseCode)
                {
                    case ReinfCdResposta.EmProcessamento:
                        XmlNode protocolNode = document.GetElementsByTagName(StringTable.ProtocolParentTag())[0];
                        Event.SetProtocol(protocolNode[StringTable.ProtocolTag()].InnerText);
                        break;
                    case ReinfCdResposta.RejeitadoPossuiOcorrencias:
                        {
                            // The occurrence list is replaced before reading, so the event holds
                            // only this answer's occurrences. ReadOccurrences fills it, and
                            // SaveOccurrences stores it before the event itself is saved.
                            Event.SetOccurrences(new List<ReinfOccurrence>());
                            ReadOccurrences(statusNode);
                            Event.SaveOccurrences();
                            break;
                        }
                    default:
                        break;
                }
                // Save runs for every answer that parsed without an exception, including SemTag
                // when no status element was found.
                Event.Save();
            }
            catch (Exception ex)
            {
                this.Logger.GravarLog(StringTable.ReadResponseError() + this.Transmission.GetCode().ToString() + StringTable.MessageSeparator() + ex.Message, 1, 0, SolutionCodes.None);
            }
            return responseCode;
        }

        /// <summary>
        /// Adds one ReinfOccurrence per occurrence element that has children, filling code, number
        /// and description from child elements matched by name. An exception is logged and stops
        /// the loop, keeping the occurrences added so far. The method returns true either way.
        /// </summary>
        private bool ReadOccurrences(XmlNode statusNode)
        {
            try
            {
                foreach (XmlNode occurrenceNode in statusNode[StringTable.OccurrencesTag()].GetElementsByTagName(StringTable.OccurrenceTag()))
                {
                    if (occurrenceNode.HasChildNodes)
                    {
                        ReinfOccurrence occurrence = new ReinfOccurrence();
                        occurrence.SetType(StringTable.OccurrenceType());
                        foreach (XmlNode child in occurrenceNode.ChildNodes)
                        {
                            if (child.Name == StringTable.OccurrenceCodeTag())
                            {
                                occurrence.SetCode(child.InnerText);
                            }
                            if (child.Name == StringTable.OccurrenceLocationTag())
                            {
                                string location = child.InnerText.ToString();
                                // The number is the last four characters of the location text; a
                                // location ending in "0012" gives 12. Text shorter than four
                                // characters, or with non-digits there, throws and ends the loop.
                                int number = Convert.ToInt32(location.Substring(location.Length - 4));
                                occurrence.SetNumber(number);
                            }
                            if (child.Name == StringTable.OccurrenceDescriptionTag())
                            {
                                occurrence.SetDescription(child.InnerText);
                            }
                        }
                        this.Event.GetOccurrences().Add(occurrence);
                    }
                }
            }
            catch (Exception ex)
            {
                this.Logger.GravarLog(StringTable.ReadOccurrencesError() + this.Transmission.GetCode().ToString() + StringTable.MessageSeparator() + ex.Message, 1, 0, SolutionCodes.None);
            }
            return true;
        }
    }
}
