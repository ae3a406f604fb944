namespace 꽫
{
    /// <summary>
    /// One document GarveLia hands over (its XML, type, key and the two values stored with it).
    /// </summary>
    public class IntegrationDocument
    {
        public System.Xml.XmlDocument 꼩꼽 { get; set; }
        public atendimento.Solbenor.Comunicacao.Enums.ContabilIntegrationInformationType 꼩꼜 { get; set; }
        public System.Guid 꼩꼧 { get; set; }
        public object 꼩꽠 { get; set; }
        public object 꼩꽝 { get; set; }
    }
}
