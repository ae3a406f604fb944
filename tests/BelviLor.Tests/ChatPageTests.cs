using BelviLor;
using BelviLor.Core.Models;
using BelviLor.UI;
using Xunit;

public class ChatPageTests
{
    // The page the control loads: the embedded HTML with its CSS and scripts inlined, the user's
    // greeting and the style's texts, and every element and function the control's scripts use.
    [Fact]
    public void PaginaDoChatTrazOsElementosQueOControleUsa()
    {
        var config = new AIChatConfig { User = "maria silva", ChatUIStyle = ChatUIStyle.Formulas, Personalization = new ChatPersonalization() };
        config.Personalization.Subtitle = ChatPersonalization.GetSubtitleForStyle(ChatUIStyle.Formulas);
        config.Personalization.Placeholder = ChatPersonalization.GetPlaceholderForStyle(ChatUIStyle.Formulas);
        string html = ChatPageBuilder.Build(typeof(AIController).Assembly, config);

        Assert.Contains("<style>", html);
        Assert.Contains(".tria-header", html);
        Assert.DoesNotContain("<script src=", html);
        Assert.Contains("data-welcome-user=\"Maria Silva\"", html);
        Assert.Contains("has-content\">Crie ou edite uma fórmula com IA.</p>", html);
        Assert.Contains("placeholder=\"Ex.: Crie uma fórmula para 10% do PLR\"", html);
        foreach (string id in new[] { "messagesArea", "chatInput", "sendButton", "attachButton", "attachButtonTooltip", "connectionStatusPill",
            "connectionStatusText", "connectionStatusPillWrapper", "hiddenTransferirDados", "hiddenAction", "hiddenFormulaContext" })
            Assert.Contains("id=\"" + id + "\"", html);
        foreach (string funcao in new[] { "showWelcomeMessage", "hideWelcomeMessage", "resetChatAndShowWelcome", "updateFeedbackState",
            "injectFormulaCopyButtons", "copyFormulaToClipboard", "setAttachedFileName", "setReportSuggestionsContent" })
            Assert.Contains("window." + funcao + " = function", html);
    }
}
