using System.Net;

namespace BelviLor.Core.Utils
{
    /// <summary>
    /// Gera o PDF da conversa ou do relatório a partir do HTML já estilizado, com o CSS do chat
    /// embutido, pelo NReco.PdfGenerator (wkhtmltopdf).
    /// </summary>
    public static class PdfReportGenerator
    {
        public static byte[] GeneratePdf(string styledHtml, string chatCss, bool wrapAsSingleMessage)
        {
            string body = wrapAsSingleMessage
                ? "<div class=\"chat-message assistant\"><div class=\"message-content\">" + styledHtml + "</div></div>"
                : styledHtml;
            string html = "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode("Domínio IA")
                + "</title><style>" + (chatCss ?? string.Empty) + "</style></head><body class=\"pdf-export\">"
                + body + "</body></html>";
            return new NReco.PdfGenerator.HtmlToPdfConverter().GeneratePdf(html);
        }
    }
}
