using System;
using System.Drawing;
using System.Windows.Forms;
using EditorLayouts.Layout;

namespace EditorLayouts.Tooltip
{
    /// <summary>
    /// Tooltip below the caret naming the record type and the field of the layout under it, drawn
    /// in its Font and no larger than iTamanhoMaximoConfig. iRetornoLayout keeps what the last
    /// reading found, for the editor's status bar.
    /// </summary>
    public class ToolTipMenu : ToolTip
    {
        private readonly LeitorLayouts iLeitorLayouts = new LeitorLayouts();
        private ControladorScintilla iControladorEditorTexto;
        private string isTexto = "";

        public ToolTipMenu()
        {
            OwnerDraw = true;
            Popup += ToolTipMenu_Popup;
            Draw += ToolTipMenu_Draw;
        }

        public Config iConfig { get; set; }

        public retornoLayout iRetornoLayout { get; set; }

        public Font Font { get; set; }

        public Size iTamanhoMaximoConfig { get; set; }

        public void setControladorEditorTexto(ControladorScintilla aControlador)
        {
            iControladorEditorTexto = aControlador;
        }

        /// <summary>
        /// Reads the line through the layout. A field found is shown at the caret; otherwise the
        /// tooltip is hidden.
        /// </summary>
        public void showToolTip(int aiLinha)
        {
            iRetornoLayout = iLeitorLayouts.lerLayout(iConfig, iControladorEditorTexto.GetTextoLinha(aiLinha), iControladorEditorTexto);
            Control lEditor = iControladorEditorTexto.iEditorTexto;
            if (iRetornoLayout != null && !String.IsNullOrEmpty(iRetornoLayout.isDescricao))
            {
                isTexto = iRetornoLayout.isIdentificador + Environment.NewLine + iRetornoLayout.isDescricao;
                Point lPonto = iControladorEditorTexto.GetPontoAbaixoCursor();
                Show(isTexto, lEditor, lPonto.X, lPonto.Y);
            }
            else
            {
                Hide(lEditor);
            }
        }

        private void ToolTipMenu_Popup(object sender, PopupEventArgs e)
        {
            Size lTamanho = TextRenderer.MeasureText(isTexto, Font, iTamanhoMaximoConfig, TextFormatFlags.WordBreak);
            e.ToolTipSize = new Size(Math.Min(lTamanho.Width + 8, iTamanhoMaximoConfig.Width), Math.Min(lTamanho.Height + 6, iTamanhoMaximoConfig.Height));
        }

        private void ToolTipMenu_Draw(object sender, DrawToolTipEventArgs e)
        {
            e.DrawBackground();
            e.DrawBorder();
            TextRenderer.DrawText(e.Graphics, e.ToolTipText, Font, Rectangle.Inflate(e.Bounds, -4, -3), ForeColor, TextFormatFlags.WordBreak);
        }
    }
}
