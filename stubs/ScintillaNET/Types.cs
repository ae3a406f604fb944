// Stand-in for ScintillaNET's document, loader, event and enum types (see Scintilla.cs), with the
// members the layout editor (005) uses. A document is the text it holds; a loader collects text
// off the control's thread and turns it into a document.
using System;

namespace ScintillaNET
{
    public struct Document
    {
        public static readonly Document Empty = new Document();

        internal Document(string text)
        {
            Text = text;
        }

        internal string Text { get; }
    }

    public interface ILoader
    {
        bool AddData(char[] data, int length);

        Document ConvertToDocument();
    }

    public class UpdateUIEventArgs : EventArgs
    {
    }

    public enum Lexer
    {
        Null
    }

    public enum WrapMode
    {
        None
    }

    public enum IndicatorStyle
    {
        RoundBox
    }

    [Flags]
    public enum SearchFlags
    {
        None = 0
    }
}
