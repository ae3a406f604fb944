/*
 * Turns chat HTML from ChatUIHelper into PDF bytes and lets the user save them through a Save
 * dialog. Both public entry points check their inputs and ask the helper for styled HTML plus a
 * file name stem. They then hand off to SaveStyledHtmlAsPdf: the conversation path turns
 * single-message wrapping off, and the single-report path turns it on. Results come back as a
 * (Success, ErrorMessage) pair instead of exceptions, and a cancelled dialog gives failure with a
 * null message.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using BelviLor.Core.Utils;
using BelviLor.UI;

namespace BelviLor
{
    public static class ChatReportPdfExporter
    {
        public static (bool Success, string ErrorMessage) TryExportLastReportToPdf(ChatUIHelper helper, WebBrowser webBrowser, Assembly assemblyForCss)
        {
            if (helper == null || webBrowser == null)
                return (false, "Chat ou navegador não disponível.");
            if (!helper.TryGetConversationForPdf(webBrowser, out string styledHtml, out string conversationTitle))
                return (false, "Nenhuma conversa disponível para salvar.");
            // A null title falls back to a fixed stem, which becomes the proposed file name once
            // .pdf is appended.
            return SaveStyledHtmlAsPdf(styledHtml, conversationTitle ?? "Conversa_Fenralin IA", "Salvar conversa em PDF", "Erro ao salvar conversa: ", webBrowser, assemblyForCss, wrapAsSingleMessage: false);
        }

        public static (bool Success, string ErrorMessage) TryExportSingleMessageToPdf(
            ChatUIHelper helper, WebBrowser webBrowser, Assembly assemblyForCss)
        {
            if (helper == null || webBrowser == null)
                return (false, "Chat ou navegador não disponível.");

            if (!helper.TryGetSingleMessageForPdf(out string styledHtml, out string suggestedFileNamePrefix))
                return (false, "Nenhum relatório disponível para salvar.");

            return SaveStyledHtmlAsPdf(
                styledHtml,
                suggestedFileNamePrefix ?? "Relatorio_Fenralin IA",
                "Salvar relatório em PDF",
                "Erro ao salvar relatório: ",
                webBrowser,
                assemblyForCss,
                wrapAsSingleMessage: true);
        }

        /// <summary>
        /// The PDF is generated before the dialog opens, so a generation failure is reported
        /// without asking the user for a path.
        /// </summary>
        private static (bool Success, string ErrorMessage) SaveStyledHtmlAsPdf(
            string styledHtml,
            string suggestedFileNamePrefix,
            string dialogTitle,
            string errorPrefix,
            WebBrowser webBrowser,
            Assembly assemblyForCss,
            bool wrapAsSingleMessage = true)
        {
            try
            {
                string chatCss = null;
                // The stylesheet is optional; a null assembly or a read failure leaves chatCss
                // null and the PDF is still generated.
                try
                {
                    if (assemblyForCss != null)
                        chatCss = EmbeddedResourceReader.Read(assemblyForCss, "BelviLor.Resources.Chat.styles.chat.css");
                }
                catch { /* ignorar */ }

                byte[] pdfBytes = PdfReportGenerator.GeneratePdf(styledHtml, chatCss, wrapAsSingleMessage);
                if (pdfBytes == null || pdfBytes.Length == 0)
                    return (false, "Erro ao gerar o PDF.");

                string safeFileName = suggestedFileNamePrefix + ".pdf";
                string initialDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                // The dialog is parented to the form hosting the browser when one is found,
                // otherwise it opens without an owner.
                Form owner = null;
                try { owner = webBrowser?.FindForm(); } catch { }

                using (var sfd = new SaveFileDialog())
                {
                    sfd.Title = dialogTitle;
                    sfd.Filter = "PDF (*.pdf)|*.pdf";
                    sfd.DefaultExt = "pdf";
                    sfd.FileName = safeFileName;
                    sfd.InitialDirectory = initialDir;

                    var dr = owner != null ? sfd.ShowDialog(owner) : sfd.ShowDialog();
                    // Cancel yields (false, null), leaving callers no error text to show.
                    if (dr != DialogResult.OK)
                        return (false, null);

                    string filePath = sfd.FileName;
                    // Forces the .pdf extension, e.g. report.txt becomes report.pdf and a bare
                    // report becomes report.pdf.
                    if (!filePath.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                        filePath = Path.ChangeExtension(filePath, ".pdf");

                    File.WriteAllBytes(filePath, pdfBytes);
                }

                return (true, null);
            }
            catch (Exception ex)
            {
                // Exceptions from generation, the dialog or the file write end up here as a
                // message with the operation-specific prefix.
                return (false, errorPrefix + ex.Message);
            }
        }
    }
}
