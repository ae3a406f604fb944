/*
 * Shows a Windows Forms save-file dialog set up from four properties and returns the chosen path
 * in a DadosRetorno. Callers set the properties first, then call salvaArquivo.
 */
using System;

namespace SalvaArquivo
{
    class ControleSalvar
    {
        public String iTitulo { get; set; }
        public String iDiretorioInicial { get; set; }
        public String iNomeArquivoInicial { get; set; }
        public String iFiltro { get; set; }

        public DadosRetorno salvaArquivo()
        {
            DadosRetorno aRetorno = new DadosRetorno();

            System.Windows.Forms.SaveFileDialog aDialog = new System.Windows.Forms.SaveFileDialog();
            aDialog.Title = iTitulo;
            aDialog.InitialDirectory = iDiretorioInicial;
            aDialog.FileName = iNomeArquivoInicial;
            aDialog.Filter = iFiltro;

            // Any result other than OK, such as Cancel, leaves Status at ERRO and CaminhoArquivo
            // null.
            if (aDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                aRetorno.CaminhoArquivo = aDialog.FileName;
                aRetorno.Status = DadosRetorno.SUCESSO;
            }

            return aRetorno;
        }
    }
}
