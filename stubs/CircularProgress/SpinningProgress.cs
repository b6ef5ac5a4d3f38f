// Stand-in for CircularProgress.SpinningProgress.SpinningProgress, the spinning "busy" indicator:
// twelve segments drawn round a circle, the active one (and, optionally, the transition segments
// behind it) darker, moved on by a timer every AutoIncrementFrequency milliseconds.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace CircularProgress.SpinningProgress
{
    public class SpinningProgress : Control
    {
        private const int SegmentCount = 12;
        private readonly Timer _timer = new Timer();
        private int _activeSegment;
        private int _transistionSegment;
        private bool _behindTransistionSegmentIsActive = true;

        public SpinningProgress()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            _timer.Interval = 100;
            _timer.Tick += (s, e) => { _activeSegment = (_activeSegment + 1) % SegmentCount; Invalidate(); };
            _timer.Enabled = true;
        }

        /// <summary>Milliseconds between two steps of the spin.</summary>
        [DefaultValue(100d)]
        public double AutoIncrementFrequency
        {
            get { return _timer.Interval; }
            set { _timer.Interval = Math.Max(1, (int)value); }
        }

        /// <summary>Whether the segments behind the active one are drawn as fading transition segments.</summary>
        public bool BehindTransistionSegmentIsActive
        {
            get { return _behindTransistionSegmentIsActive; }
            set { _behindTransistionSegmentIsActive = value; Invalidate(); }
        }

        /// <summary>Number of transition segments next to the active one.</summary>
        public int TransistionSegment
        {
            get { return _transistionSegment; }
            set { _transistionSegment = Math.Max(0, Math.Min(SegmentCount - 1, value)); Invalidate(); }
        }

        /// <summary>Segment currently drawn as active.</summary>
        public int ActiveSegment
        {
            get { return _activeSegment; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            float size = Math.Min(Width, Height);
            float cx = Width / 2f, cy = Height / 2f;
            float outer = size / 2f - 2, inner = outer / 2f;
            for (int i = 0; i < SegmentCount; i++)
            {
                int distance = _behindTransistionSegmentIsActive
                    ? (_activeSegment - i + SegmentCount) % SegmentCount
                    : (i - _activeSegment + SegmentCount) % SegmentCount;
                int alpha = distance == 0 ? 255 : distance <= _transistionSegment ? 255 - distance * 160 / (_transistionSegment + 1) : 60;
                double angle = i * 2 * Math.PI / SegmentCount;
                using (Pen pen = new Pen(Color.FromArgb(alpha, ForeColor == SystemColors.Window ? Color.Gray : ForeColor), Math.Max(2f, size / 12f)))
                {
                    pen.StartCap = pen.EndCap = LineCap.Round;
                    e.Graphics.DrawLine(pen, cx + (float)(inner * Math.Cos(angle)), cy + (float)(inner * Math.Sin(angle)),
                        cx + (float)(outer * Math.Cos(angle)), cy + (float)(outer * Math.Sin(angle)));
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
