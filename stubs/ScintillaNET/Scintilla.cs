// Stand-in for ScintillaNET's Scintilla editor control (ScintillaNET is not served here, and its
// native SciLexer.dll is Windows-only): only the members the layout editor (005) calls, over a
// WinForms TextBox, which shows and edits the text.
// The text work is real: a position is a character offset into the text; lines end at "\r\n", "\n"
// or "\r" and keep their ends; a column counts a tab up to the next multiple of 8; a search runs
// in the target range (backwards when the target's start is past its end, and without regard to
// case, as Scintilla's default flags do) and leaves the match as the new target; indicators keep,
// per indicator, the ranges filled and cleared (they are not drawn); undo and redo step through
// the edits made since the document was set; zoom adds points to the font; a cleared command key
// does nothing in the editor; UpdateUI is raised when the text changes and after keys, clicks and
// moves of the caret. There is no styling or lexing: StyleClearAll, Lexer and UsePopup change
// nothing, and no native library is loaded.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ScintillaNET
{
    public class Scintilla : TextBox
    {
        private const int TabWidth = 8;
        private readonly HashSet<Keys> clearedKeys = new HashSet<Keys>();
        private readonly float baseFontSize;
        private readonly Stack<Edit> undoEdits = new Stack<Edit>();
        private readonly Stack<Edit> redoEdits = new Stack<Edit>();
        private string text;
        private string previousText = "";
        private bool replaying;
        private List<int> lineStarts;
        private int zoom;

        public Scintilla()
        {
            Multiline = true;
            WordWrap = false;
            AcceptsTab = true;
            AcceptsReturn = true;
            AutoSize = false;
            HideSelection = false;
            MaxLength = int.MaxValue;
            ScrollBars = ScrollBars.Both;
            Font = new Font(FontFamily.GenericMonospace, 10f);
            baseFontSize = Font.SizeInPoints;
            Lines = new LineCollection(this);
            Indicators = new IndicatorCollection();
        }

        /// <summary>Where the native library would be loaded from; the stand-in loads none.</summary>
        public static void SetModulePath(string modulePath)
        {
        }

        public event EventHandler<UpdateUIEventArgs> UpdateUI;

        public new LineCollection Lines { get; }

        public IndicatorCollection Indicators { get; }

        public int IndicatorCurrent { get; set; }

        public Lexer Lexer { get; set; }

        public SearchFlags SearchFlags { get; set; }

        public int TargetStart { get; set; }

        public int TargetEnd { get; set; }

        public WrapMode WrapMode
        {
            set { WordWrap = value != WrapMode.None; }
        }

        /// <summary>Replaces the whole text; the caret goes to its start, and there is no undo history.</summary>
        public Document Document
        {
            set
            {
                base.Text = value.Text ?? "";
                Select(0, 0);
                undoEdits.Clear();
                redoEdits.Clear();
            }
        }

        public new int TextLength => Content.Length;

        /// <summary>The caret stands at the end of the selection, the anchor at its start.</summary>
        public int CurrentPosition => SelectionStart + SelectionLength;

        public int AnchorPosition => SelectionStart;

        public int SelectionEnd => SelectionStart + SelectionLength;

        public int CurrentLine => LineFromPosition(CurrentPosition);

        public new bool CanPaste => !ReadOnly && Clipboard.ContainsText();

        public new bool CanUndo => undoEdits.Count > 0;

        public bool CanRedo => redoEdits.Count > 0;

        public new void Undo() => Replay(undoEdits, redoEdits, true);

        public void Redo() => Replay(redoEdits, undoEdits, false);

        public int Zoom
        {
            get { return zoom; }
            set
            {
                zoom = Math.Max(-10, Math.Min(20, value));
                Font = new Font(Font.FontFamily, Math.Max(2f, baseFontSize + zoom));
                // Mono's text box takes a one-line height on a new font; the parent's layout
                // gives the docked box its size back.
                Parent?.PerformLayout();
            }
        }

        public void ZoomIn() => Zoom++;

        public void ZoomOut() => Zoom--;

        public void StyleClearAll()
        {
        }

        public void UsePopup(bool enablePopup)
        {
        }

        public void ClearCmdKey(Keys keyDefinition) => clearedKeys.Add(keyDefinition);

        /// <summary>Deletes the selection (not the whole text, as the text box's Clear does).</summary>
        public new void Clear() => SelectedText = "";

        public void ReplaceSelection(string text) => SelectedText = text;

        public void SetSelection(int caret, int anchor)
        {
            caret = Clamp(caret);
            anchor = Clamp(anchor);
            Select(Math.Min(caret, anchor), Math.Abs(caret - anchor));
            OnUpdateUI();
        }

        public void GotoPosition(int position)
        {
            Select(Clamp(position), 0);
            ScrollToCaret();
            OnUpdateUI();
        }

        public void ScrollCaret() => ScrollToCaret();

        public int PointXFromPosition(int position) => GetPositionFromCharIndex(Clamp(position)).X;

        public int PointYFromPosition(int position) => GetPositionFromCharIndex(Clamp(position)).Y;

        public string GetTextRange(int position, int length)
        {
            position = Clamp(position);
            return Content.Substring(position, Clamp(position + length) - position);
        }

        public int LineFromPosition(int position)
        {
            int index = LineStarts.BinarySearch(Clamp(position));
            return index >= 0 ? index : ~index - 1;
        }

        public int GetColumn(int position)
        {
            position = Clamp(position);
            int column = 0;
            for (int i = LineStarts[LineFromPosition(position)]; i < position; i++)
            {
                column = Content[i] == '\t' ? (column / TabWidth + 1) * TabWidth : column + 1;
            }
            return column;
        }

        /// <summary>
        /// Finds the text in the target range and makes the match the new target. Returns its
        /// position, or -1 when the range holds no match.
        /// </summary>
        public int SearchInTarget(string text)
        {
            int start = Clamp(TargetStart);
            int end = Clamp(TargetEnd);
            int found = -1;
            if (start <= end && end - start >= text.Length)
            {
                found = Content.IndexOf(text, start, end - start, StringComparison.OrdinalIgnoreCase);
            }
            else if (start > end && start - end >= text.Length)
            {
                found = Content.LastIndexOf(text, start - 1, start - end, StringComparison.OrdinalIgnoreCase);
            }
            if (found >= 0)
            {
                TargetStart = found;
                TargetEnd = found + text.Length;
            }
            return found;
        }

        public void IndicatorFillRange(int position, int length) => Indicators[IndicatorCurrent].Fill(Clamp(position), Clamp(position + length));

        public void IndicatorClearRange(int position, int length) => Indicators[IndicatorCurrent].Clear(Clamp(position), Clamp(position + length));

        public ILoader CreateLoader(int length) => new Loader(length);

        /// <summary>A document of the stand-in is a string, which the garbage collector frees.</summary>
        public void ReleaseDocument(Document document)
        {
        }

        internal string Content => text ?? (text = base.Text);

        internal List<int> LineStarts
        {
            get
            {
                if (lineStarts == null)
                {
                    string s = Content;
                    var starts = new List<int> { 0 };
                    for (int i = 0; i < s.Length; i++)
                    {
                        if (s[i] == '\r' && i + 1 < s.Length && s[i + 1] == '\n')
                        {
                            i++;
                        }
                        if (s[i] == '\n' || s[i] == '\r')
                        {
                            starts.Add(i + 1);
                        }
                    }
                    lineStarts = starts;
                }
                return lineStarts;
            }
        }

        private int Clamp(int position) => Math.Max(0, Math.Min(Content.Length, position));

        /// <summary>
        /// Keeps each edit as the text between the unchanged start and end of the old and new
        /// text, so that undo and redo can put either back.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            text = null;
            lineStarts = null;
            string current = Content;
            if (!replaying)
            {
                int start = 0;
                while (start < current.Length && start < previousText.Length && current[start] == previousText[start])
                {
                    start++;
                }
                int end = 0;
                while (end < current.Length - start && end < previousText.Length - start
                    && current[current.Length - 1 - end] == previousText[previousText.Length - 1 - end])
                {
                    end++;
                }
                undoEdits.Push(new Edit(start, previousText.Substring(start, previousText.Length - start - end), current.Substring(start, current.Length - start - end)));
                redoEdits.Clear();
            }
            previousText = current;
            base.OnTextChanged(e);
            OnUpdateUI();
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            OnUpdateUI();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            OnUpdateUI();
        }

        private void Replay(Stack<Edit> from, Stack<Edit> to, bool undo)
        {
            if (from.Count == 0)
            {
                return;
            }
            Edit edit = from.Pop();
            replaying = true;
            Select(edit.Position, (undo ? edit.Inserted : edit.Removed).Length);
            SelectedText = undo ? edit.Removed : edit.Inserted;
            replaying = false;
            to.Push(edit);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (clearedKeys.Contains(e.KeyData))
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
            base.OnKeyDown(e);
        }

        private void OnUpdateUI() => UpdateUI?.Invoke(this, new UpdateUIEventArgs());

        private class Edit
        {
            public Edit(int position, string removed, string inserted)
            {
                Position = position;
                Removed = removed;
                Inserted = inserted;
            }

            public int Position { get; }

            public string Removed { get; }

            public string Inserted { get; }
        }

        private class Loader : ILoader
        {
            private readonly System.Text.StringBuilder builder;

            public Loader(int length)
            {
                builder = new System.Text.StringBuilder(length);
            }

            public bool AddData(char[] data, int length)
            {
                builder.Append(data, 0, length);
                return true;
            }

            public Document ConvertToDocument() => new Document(builder.ToString());
        }
    }
}
