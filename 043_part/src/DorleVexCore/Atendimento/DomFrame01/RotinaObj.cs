namespace DomFrame01
{
    /// <summary>
    /// A routine object of the DorleVex exports (Atendimento025/027): the identifier and partner id
    /// its CSV is named and uploaded with, and the row name its export status is kept under
    /// (HealthCheck). Written from its callers; EmpresaDistinta is the routine object of the
    /// "distinct company" export, set by whoever runs it.
    /// </summary>
    public class RotinaObj
    {
        private readonly string identificador;
        private readonly string partnerId;
        private readonly string healthCheck;

        public RotinaObj(string identificador, string partnerId, string healthCheck)
        {
            this.identificador = identificador;
            this.partnerId = partnerId;
            this.healthCheck = healthCheck;
        }

        public static RotinaObj EmpresaDistinta { get; set; }

        public string Identificador()
        {
            return identificador;
        }

        public string PartnerId()
        {
            return partnerId;
        }

        public string HealthCheck()
        {
            return healthCheck;
        }
    }
}
