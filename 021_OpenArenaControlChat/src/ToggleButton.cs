using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace OpenArenaControlChat
{
    /// <summary>
    /// Chave liga/desliga desenhada à mão. Com LockAfterActivation, depois de ligada o usuário não a
    /// desliga mais com o clique; só o código (IsChecked = false) a desliga.
    /// </summary>
    public class ToggleButton : Control
    {
        private bool isChecked;

        public event EventHandler CheckedChanged;

        public bool LockAfterActivation { get; set; }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                Invalidate();
                CheckedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public ToggleButton()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            Cursor = Cursors.Hand;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (!(isChecked && LockAfterActivation))
                IsChecked = !isChecked;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            e.Graphics.Clear(Parent != null ? Parent.BackColor : BackColor);
            int h = Height - 1, knob = Height - 5;
            using (var track = new GraphicsPath())
            using (var brush = new SolidBrush(isChecked ? Color.FromArgb(255, 102, 0) : Color.FromArgb(203, 213, 225)))
            {
                track.AddArc(0, 0, h, h, 90, 180);
                track.AddArc(Width - 1 - h, 0, h, h, 270, 180);
                track.CloseFigure();
                e.Graphics.FillPath(brush, track);
            }
            e.Graphics.FillEllipse(Brushes.White, isChecked ? Width - 3 - knob : 2, 2, knob, knob);
        }
    }
}
