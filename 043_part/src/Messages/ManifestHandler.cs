/*
 * Builds and consumes manifest messages, and defines the EventMessage envelope that the listing
 * and communication events extend. ManifestHandler follows the same header, channel and message
 * type scheme as the company handler but with its own application name, and passes incoming text
 * straight to ManifestReceiver. EventMessage adds routing and identity fields and JSON-named
 * properties on top of the transport base message.
 */
using System;
using ConexoesDBODBC.Sybase;
using Newtonsoft.Json;

namespace Messages {
    public class ManifestHandler : Communication.IMessageHandler {
        public string GetApplication() {
            return a.gv.꽽꽜();
        }

        public string GetChannel() {
            return a.gv.꽽꽖() + GetApplication();
        }

        public string GetHeader() {
            // The header wraps the message type, so the header that BuildMessage prepends and the
            // content's EventType carry the same string.
            return a.gv.꽽꾔() + GetMessageType() + a.gv.꽇꼠();
        }

        public string GetMessageType() {
            return GetApplication() + a.gv.꽽꽢();
        }

        /// <summary>
        /// No service lock is checked here, and processed is only assigned false, so callers always
        /// see this handler's messages as not processed.
        /// </summary>
        public void ProcessMessage(string message, ConexoesDBODBC.Sybase.MultiConexaoSybase connection, out bool processed) {
            processed = false;
            Communication.ManifestReceiver receiver = new Communication.ManifestReceiver();
            receiver.Process(message, connection, atendimento.Transmissao.WebSocket.Onvio.Handler.Services.BoxeManifestServices.ProcessTypeActivation.Manifesto);
        }

        public string GetRoute() {
            return GetChannel();
        }

        public string BuildMessage(Transport.MessageParameters parameters, ConexoesDBODBC.Sybase.MultiConexaoSybase connection) {

            // Sets only the event type, origin, owner and client. Company id, version and request
            // date keep whatever MessageContent defaults to, and the connection is not read.
            var content = new Communication.MessageContent() {
                EventType = GetMessageType(),
                Origin = a.gv.꼴꼨(),
                OwnerId = Guid.Parse(parameters.GetCompanyId()),
                ClientId = Guid.Parse(parameters.GetClientId())
            };

            return GetHeader() + JsonConvert.SerializeObject(content);
        }

        public bool RequiresAcknowledgement() {
            return false;
        }
    }

    public class EventMessage : Transport.MessageBase {
        /// <summary>
        /// Public fields with explicit JSON names; each is left null when the incoming JSON lacks
        /// its key.
        /// </summary>
        [JsonProperty("comtrbluemoondomain")]
        public string Domain;

        [JsonProperty("comtrbluemooncompanyid")]
        public string CompanyId;

        [JsonProperty("comtrbluemooncontactid")]
        public string ContactId;

        [JsonProperty("comtrbluemoonuserid")]
        public string UserId;

        [JsonProperty("comtrbluemoonsessionid")]
        public string SessionId;

        [JsonProperty("comtrbluemoonchainid")]
        public string ChainId;

        /// <summary>
        /// The members below are properties over private backing fields declared at the end of the
        /// class, unlike the public fields above.
        /// </summary>
        [JsonProperty("Datacontenttype")]
        public string DataContentType;

        /// <summary>
        /// Versão da mensagem
        /// </summary>
        [JsonProperty("Specversion")]
        public string SpecVersion {
            get {
                return specVersion;
            }
            set {
                specVersion = value;
            }
        }

        [JsonProperty("Type")]
        public string Type {
            get {
                return type;
            }
            set {
                type = value;
            }
        }

        /// <summary>
        /// Tipo da mensagem
        /// </summary>
        [JsonProperty("messageType")]
        public string MessageType {
            get {
                return messageType;
            }
            set {
                messageType = value;
            }
        }

        /// <summary>
        /// Código identificador da mensagem
        /// </summary>
        [JsonProperty("messageId")]
        public string MessageId {
            get {
                return messageId;
            }
            set {
                messageId = value;
            }
        }

        /// <summary>
        /// Conteúdo da mensagem
        /// </summary>
        [JsonProperty("content")]
        public Transport.MessageBody Body {
            get {
                return body;
            }
            set {
                body = value;
            }
        }

        /// <summary>
        /// Plataforma que gerou a mensagem
        /// </summary>
        [JsonProperty("Source")]
        public string Source {
            get {
                return source;
            }
            set {
                source = value;
            }
        }

        [JsonProperty("Subject")]
        public string Subject {
            get {
                return subject;
            }
            set {
                subject = value;
            }
        }

        [JsonProperty("Id")]
        public string Id {
            get {
                return id;
            }
            set {
                id = value;
            }
        }

        /// <summary>
        /// Horário de envio da mensagem
        /// </summary>
        [JsonProperty("Time")]
        public System.DateTime Time {
            get {
                return time;
            }
            set {
                time = value;
            }
        }

        /// <summary>
        /// Initialized so Body is non-null on a new instance. Deserializing JSON that has an
        /// explicit null content can still replace it with null.
        /// </summary>
        private Transport.MessageBody body = new Transport.MessageBody();

        private string specVersion;
        private string type;
        private string messageType;
        private string messageId;
        private string source;
        private string subject;
        private string id;
        /// <summary>
        /// Stays at DateTime.MinValue when it is never set or when the JSON has no Time key.
        /// </summary>
        private System.DateTime time;
    }
}
