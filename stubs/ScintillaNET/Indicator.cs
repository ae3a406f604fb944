// Stand-in for ScintillaNET's Indicator and IndicatorCollection (see Scintilla.cs): an indicator
// keeps its look and the ranges filled with it, which are not drawn.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ScintillaNET
{
    public class Indicator
    {
        private List<int[]> ranges = new List<int[]>();

        internal Indicator(int index)
        {
            Index = index;
        }

        public int Index { get; }

        public Color ForeColor { get; set; }

        public int Alpha { get; set; }

        public IndicatorStyle Style { get; set; }

        public bool Under { get; set; }

        internal void Fill(int start, int end)
        {
            if (start < end)
            {
                Clear(start, end);
                ranges.Add(new[] { start, end });
            }
        }

        /// <summary>Takes [start, end) out of every range, splitting a range that spans it.</summary>
        internal void Clear(int start, int end)
        {
            var kept = new List<int[]>();
            foreach (int[] range in ranges)
            {
                if (range[0] < start)
                {
                    kept.Add(new[] { range[0], Math.Min(range[1], start) });
                }
                if (range[1] > end)
                {
                    kept.Add(new[] { Math.Max(range[0], end), range[1] });
                }
            }
            ranges = kept;
        }
    }

    public class IndicatorCollection
    {
        private readonly Indicator[] indicators = new Indicator[32];

        internal IndicatorCollection()
        {
        }

        public Indicator this[int index] => indicators[index] ?? (indicators[index] = new Indicator(index));
    }
}
