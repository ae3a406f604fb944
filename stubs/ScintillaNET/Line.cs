// Stand-in for ScintillaNET's Line and LineCollection (see Scintilla.cs): a line runs from its start
// to the start of the next one, so its Text keeps its line end.
namespace ScintillaNET
{
    public class Line
    {
        private readonly Scintilla scintilla;

        public Line(Scintilla scintilla, int index)
        {
            this.scintilla = scintilla;
            Index = index;
        }

        public int Index { get; }

        public int Position => scintilla.LineStarts[Index];

        public int EndPosition => Index + 1 < scintilla.LineStarts.Count ? scintilla.LineStarts[Index + 1] : scintilla.TextLength;

        public string Text => scintilla.Content.Substring(Position, EndPosition - Position);
    }

    public class LineCollection
    {
        private readonly Scintilla scintilla;

        internal LineCollection(Scintilla scintilla)
        {
            this.scintilla = scintilla;
        }

        public int Count => scintilla.LineStarts.Count;

        public Line this[int index] => new Line(scintilla, index);
    }
}
