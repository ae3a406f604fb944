using System;

namespace Dominio.RotinasAutomaticas.Client.OrchestratorApi.Common.Models.Requests
{
    /// <summary>
    /// The reply a socket service sends for the channel's context (BoxeManifestServices,
    /// ContaAzulAccountPlanService), serialised after the transmission prefix; written from those
    /// callers, with the members they fill.
    /// </summary>
    public class ClientRequestResponse
    {
        public string IdFilial { get; set; }

        public string VgtAgreementNumber { get; set; }

        public Guid EventTypeSource { get; set; }

        public Guid DatabaseClientId { get; set; }
    }
}
