namespace BelviLor.UI
{
    /// <summary>Helper de Consultorias: respostas em texto, com o comportamento do helper base.</summary>
    public class ChatUIHelperConsultorias : ChatUIHelper
    {
    }
}
