namespace 꽫
{
    /// <summary>
    /// One item of the model integration information GarveLia lists
    /// (ContabilIntegrationApi.GetModelIntegrationInformation): the model it belongs to, its type,
    /// identifier, content and version.
    /// </summary>
    public class ModelIntegrationInformation
    {
        public int? 꼩꼭 { get; set; }
        public atendimento.Solbenor.Comunicacao.Enums.ContabilIntegrationInformationType 꼩꽅 { get; set; }
        public System.Guid? 꼩꼪 { get; set; }
        public string 꼩꽓 { get; set; }
        public int 꼩꽧 { get; set; }
    }
}
