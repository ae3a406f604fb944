namespace 꽫
{
    /// <summary>
    /// One item of the integration information GarveLia lists for a company
    /// (ContabilIntegrationApi.GetIntegrationInformation): its type, its GarveLia identifier and
    /// parent, and its date.
    /// </summary>
    public class IntegrationInformation
    {
        public atendimento.Solbenor.Comunicacao.Enums.ContabilIntegrationInformationType 꼩꼶 { get; set; }
        public System.Guid? 꼩꽬 { get; set; }
        public System.Guid? 꼩꽕 { get; set; }
        public System.DateTime 꼩꼟 { get; set; }
    }
}
