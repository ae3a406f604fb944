using System;

namespace Onvio
{
    /// <summary>The data of a messenger warning's body (OnvioPublicationProcessor.RegisterWarning): the record's id.</summary>
    public class MessengerIdPayload
    {
        public Guid Id { get; set; }
    }
}
