using System.Windows.Forms;
using BackupNuvem.Comum;
using SolutionCenterComponents.Enums;
using SolutionCenterComponents.Models;
using SolutionCenterComponents.Views;

namespace 꺢
{
    /// <summary>
    /// Message box of the main screen (written from its callers in Principal): shows a failed
    /// result's message under the given title and icon; a result that names an article of the
    /// solution center (isSolucaoOnline) is shown in 032's box, whose help button opens it.
    /// </summary>
    internal static class CaixaMensagem
    {
        public static void Exibir(string titulo, IconsMessage icone, Retorno resultado)
        {
            if (string.IsNullOrEmpty(resultado.isSolucaoOnline))
            {
                MessageBoxIcon icon = icone == IconsMessage.Error ? MessageBoxIcon.Error
                    : icone == IconsMessage.Warning ? MessageBoxIcon.Warning
                    : icone == IconsMessage.Question ? MessageBoxIcon.Question
                    : icone == IconsMessage.Information ? MessageBoxIcon.Information : MessageBoxIcon.None;
                MessageBox.Show(resultado.isMensagemRetorno, titulo, MessageBoxButtons.OK, icon);
            }
            else
                WindowSolutionMessageBox.show(new SolutionCenterComponentsDTO(resultado.isMensagemRetorno, titulo, icone,
                    resultado.isSolucaoOnline, new RegeditDTO(), new UserDataDTO()));
        }
    }
}
