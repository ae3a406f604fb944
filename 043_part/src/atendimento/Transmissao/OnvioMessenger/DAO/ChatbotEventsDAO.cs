namespace atendimento.Transmissao.OnvioMessenger.DAO
{
    /// <summary>
    /// Data access of the chatbot events, which ChatbotActionTransfer holds beside its ActionDBDAO;
    /// none of its queries is called there, so it carries none.
    /// </summary>
    public class ChatbotEventsDAO
    {
    }
}
