namespace TorreTro.Entities.DominioRelacionamento
{
    /// <summary>
    /// The robotics API's authentication answer (read with XmlSerializer, elements named as the
    /// members): its return items, the first of which holds the code, the message and the banks.
    /// </summary>
    public class ReturnDataAutenticacao
    {
        [System.Xml.Serialization.XmlElement("retornoAutenticacao")]
        public ReturnDataAutenticacaoItem[] retornoAutenticacao;
    }
}
