namespace BelviLor.UI
{
    /// <summary>Helper do Planejador Tributário: o arquivo anexado segue com a mensagem inicial do diagnóstico.</summary>
    public class ChatUIHelperPlanejadorTributario : ChatUIHelper
    {
        public override string GetInitialMessageToSend()
        {
            return "Faça o diagnóstico do planejamento tributário da empresa com base no arquivo anexado.";
        }
    }
}
