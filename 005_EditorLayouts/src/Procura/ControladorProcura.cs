using System.Windows.Forms;
using EditorLayouts.Layout;
using ScintillaNET;

namespace EditorLayouts.Procura
{
    /// <summary>
    /// Opens the editor's search windows: text, go to line, and record and field of the layout.
    /// The text and record windows are made once and only hidden when closed, so they keep what
    /// was typed or chosen; the record window is made again when the layout changes.
    /// </summary>
    public class ControladorProcura
    {
        private Scintilla iEditorScintilla { get; set; }
        private frmLocalizar ifrmLocalizar { get; set; }
        private frmProcurarRegistradores ifrmProcurarRegistradores { get; set; }

        public ControladorProcura(Scintilla aEditorScintilla)
        {
            iEditorScintilla = aEditorScintilla;
        }

        public void abrirLocaliza()
        {
            if (ifrmLocalizar == null)
            {
                ifrmLocalizar = new frmLocalizar(iEditorScintilla);
            }
            mostrar(ifrmLocalizar);
        }

        public void abrirIrParaLinha()
        {
            using (frmIrParaLinha lfrmIrParaLinha = new frmIrParaLinha(iEditorScintilla))
            {
                lfrmIrParaLinha.ShowDialog(iEditorScintilla.FindForm());
            }
        }

        public void abrirLocalizarRegistro(Config aConfig)
        {
            if (ifrmProcurarRegistradores == null || ifrmProcurarRegistradores.iConfig != aConfig)
            {
                if (ifrmProcurarRegistradores != null)
                {
                    ifrmProcurarRegistradores.Dispose();
                }
                ifrmProcurarRegistradores = new frmProcurarRegistradores(iEditorScintilla, aConfig);
            }
            mostrar(ifrmProcurarRegistradores);
        }

        private void mostrar(Form aForm)
        {
            if (aForm.Visible)
            {
                aForm.Activate();
            }
            else
            {
                aForm.Show(iEditorScintilla.FindForm());
            }
        }
    }
}
