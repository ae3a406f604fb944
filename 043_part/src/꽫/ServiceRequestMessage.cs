using System;

namespace 꽫
{
    /// <summary>
    /// Written from its caller (ServiceRequest): one message of a service request, of which the
    /// caller reads the flag (꽍(), 1 = flagged) and the date (꾐()). The message's other fields are
    /// not in the checkout.
    /// </summary>
    public class ServiceRequestMessage
    {
        private readonly int marcador;
        private readonly DateTime data;

        public ServiceRequestMessage(int marcador, DateTime data)
        {
            this.marcador = marcador;
            this.data = data;
        }

        public int 꽍()
        {
            return this.marcador;
        }

        public DateTime 꾐()
        {
            return this.data;
        }
    }
}
