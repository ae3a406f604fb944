using System;
using Newtonsoft.Json;

namespace Communication
{
    /// <summary>
    /// The request the message handlers send (Messages.CompanyCommunicationHandler, ManifestHandler),
    /// written from them. It is the service's outgoing cloud event (꼨.CloudEvent), which its own handler of
    /// the same request (꽇.ManipuladorComunicacaoEmpresa) fills in the same order: the company as id and as owner, the event
    /// type, the origin as the spec version and the client as the contact. The version and request
    /// date these handlers add have no name on the wire in the checkout and go under their own.
    /// </summary>
    public class MessageContent : 꼨.CloudEvent
    {
        [JsonIgnore]
        public Guid CompanyId
        {
            get { return this.꾗꾖; }
            set { this.꾗꾖 = value; }
        }

        [JsonIgnore]
        public string EventType
        {
            get { return this.꾗꾌; }
            set { this.꾗꾌 = value; }
        }

        [JsonIgnore]
        public string Origin
        {
            get { return this.꾗꽙; }
            set { this.꾗꽙 = value; }
        }

        [JsonIgnore]
        public Guid OwnerId
        {
            get { return this.꾗꾀; }
            set { this.꾗꾀 = value; }
        }

        [JsonIgnore]
        public Guid ClientId
        {
            get { return this.꾗꽺; }
            set { this.꾗꽺 = value; }
        }

        public string Version { get; set; }

        public DateTime RequestDate { get; set; }
    }
}
