using System.Drawing;
using ScintillaNET;

namespace EditorLayouts
{
    /// <summary>
    /// What the layout reader and the tooltip need from the editor: the caret's column, a line's
    /// text (with its line end) and the point below the caret.
    /// </summary>
    public class ControladorScintilla
    {
        public Scintilla iEditorTexto { get; private set; }

        public ControladorScintilla(Scintilla aEditorTexto)
        {
            iEditorTexto = aEditorTexto;
        }

        /// <summary>
        /// Zero-based column of the caret in its line: the count of characters before it.
        /// </summary>
        public int GetColuna()
        {
            return iEditorTexto.GetColumn(iEditorTexto.CurrentPosition);
        }

        public string GetTextoLinha(int aiLinha)
        {
            return iEditorTexto.Lines[aiLinha].Text;
        }

        public Point GetPontoAbaixoCursor()
        {
            int liPos = iEditorTexto.CurrentPosition;
            return new Point(iEditorTexto.PointXFromPosition(liPos), iEditorTexto.PointYFromPosition(liPos) + iEditorTexto.Font.Height);
        }
    }
}
