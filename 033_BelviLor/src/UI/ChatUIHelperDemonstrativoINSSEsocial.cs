namespace BelviLor.UI
{
    /// <summary>Helper do Demonstrativo INSS x eSocial: o arquivo anexado segue com a mensagem inicial da conferência.</summary>
    public class ChatUIHelperDemonstrativoINSSEsocial : ChatUIHelper
    {
        public override string GetInitialMessageToSend()
        {
            return "Confira os valores de INSS do demonstrativo anexado com os valores do eSocial.";
        }
    }
}
