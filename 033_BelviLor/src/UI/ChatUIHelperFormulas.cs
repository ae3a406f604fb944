using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BelviLor.UI
{
    /// <summary>
    /// Helper do fluxo de Fórmulas: guarda o contexto de edição vindo do host, destaca o bloco da
    /// fórmula na resposta e entrega ao host o texto da fórmula escolhida.
    /// </summary>
    public class ChatUIHelperFormulas : ChatUIHelper
    {
        private string _tituloEdicao;
        private string _conteudoEdicao;
        private bool _validationResultReceived;

        /// <summary>Título do formulário e fórmula atual que o usuário está editando no host.</summary>
        public void SetEditContext(string titulo, string conteudo)
        {
            _tituloEdicao = titulo?.Trim();
            _conteudoEdicao = conteudo?.Trim();
        }

        public override bool GetValidationResultReceived() => _validationResultReceived;
        public override void SetValidationResultReceived(bool value) => _validationResultReceived = value;
        public override bool ContentHasFormula(string content) => ChatStyleFormulas.HasActualFormulaContent(content);

        /// <summary>Com contexto de edição, a primeira mensagem leva a fórmula atual ao agente.</summary>
        public override string GetAutoInitialMessage(string submode, object context = null)
        {
            if (string.IsNullOrEmpty(_conteudoEdicao)) return null;
            return "Editar a fórmula \"" + (_tituloEdicao ?? string.Empty) + "\":\n" + _conteudoEdicao;
        }

        public override string CopyLastFormulaToClipboard(WebBrowser webBrowser)
        {
            if (webBrowser == null || webBrowser.IsDisposed || webBrowser.Document == null) return null;
            string formula = webBrowser.Document.InvokeScript("eval", new object[] { ChatInputScripts.GetCopyLastFormulaToClipboardScript() }) as string;
            if (string.IsNullOrWhiteSpace(formula)) return null;
            formula = NormalizeFormulaTextForHost(formula);
            try { Clipboard.SetText(formula); } catch { }
            return formula;
        }

        /// <summary>Texto da fórmula como o editor do host espera: sem cercas de código nem espaços invisíveis, linhas com CRLF.</summary>
        public static string NormalizeFormulaTextForHost(string formula)
        {
            if (string.IsNullOrWhiteSpace(formula)) return string.Empty;
            string text = Regex.Replace(formula, @"^\s*```[a-zA-Z]*\s*|\s*```\s*$", string.Empty);
            text = text.Replace("\u200B", string.Empty).Replace('\u00A0', ' ');
            text = text.Replace("\r\n", "\n").Replace('\r', '\n').Replace("\n", "\r\n");
            return text.Trim();
        }

        protected override string PreprocessHtmlContent(string content, bool isComplete = true)
        {
            return ChatStyleFormulas.ApplyFormulaBlockStyle(base.PreprocessHtmlContent(content, isComplete));
        }

        public override void InjectOperationResult(WebBrowser webBrowser, string sender, bool success)
        {
            InjectMessage(webBrowser, sender, success
                ? "<!-- ALERT_BLOCK_START type=\"info\" -->\nFórmula aplicada com sucesso.\n<!-- ALERT_BLOCK_END -->"
                : "<!-- ALERT_BLOCK_START type=\"error\" -->\nA fórmula não passou na validação. Descreva o ajuste desejado e tente novamente.\n<!-- ALERT_BLOCK_END -->",
                false, false);
        }
    }

    /// <summary>Bloco de fórmula na resposta do agente: marcadores FORMULA_BLOCK ou bloco de código.</summary>
    public static class ChatStyleFormulas
    {
        public const string FormulaBlockStart = "<!-- FORMULA_BLOCK_START -->";
        public const string FormulaBlockEnd = "<!-- FORMULA_BLOCK_END -->";

        private static readonly Regex FormulaBlockRegex = new Regex(
            Regex.Escape(FormulaBlockStart) + @"\s*(.*?)\s*" + Regex.Escape(FormulaBlockEnd), RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>True só quando há fórmula de fato (bloco marcado ou código), não apenas texto.</summary>
        public static bool HasActualFormulaContent(string content)
        {
            if (string.IsNullOrEmpty(content)) return false;
            return content.IndexOf(FormulaBlockStart, StringComparison.Ordinal) >= 0
                || content.IndexOf("```", StringComparison.Ordinal) >= 0
                || content.IndexOf("formula-container", StringComparison.Ordinal) >= 0;
        }

        /// <summary>Troca cada bloco marcado pelo bloco destacado (.formula-container/.formula-text).</summary>
        public static string ApplyFormulaBlockStyle(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            return FormulaBlockRegex.Replace(html, m => ChatStyleText.WrapWithHighlightBlockStyle(m.Groups[1].Value));
        }
    }
}
