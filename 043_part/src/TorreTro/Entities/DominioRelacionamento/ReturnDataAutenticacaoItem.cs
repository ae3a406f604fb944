namespace TorreTro.Entities.DominioRelacionamento
{
    /// <summary>One return of the authentication answer: the code ("0" is success), the message and the banks.</summary>
    public class ReturnDataAutenticacaoItem
    {
        public string codigoRetorno;

        public string retornoAtendimentoOnvio;

        [System.Xml.Serialization.XmlElement("banks")]
        public ReturnDataBank[] banks;
    }
}
