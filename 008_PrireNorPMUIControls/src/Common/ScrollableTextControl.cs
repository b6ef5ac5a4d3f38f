/*
 * Draws the control's Text scrolling upward. A lazily created timer lowers a vertical offset by
 * MoveDistance every UpdateInterval milliseconds and repaints at once. OnPaint draws the text at
 * that offset and moves it back to the bottom edge once all of it has passed above the top.
 * StartScrolling and StopScrolling switch the timer, and a click switches it too when PauseOnClick
 * is set. A stop keeps the offset, so scrolling resumes from the same place.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace PrireNor.PM.UI.Controls.Common
{
    public class ScrollableTextControl : UserControl
    {
        private bool pauseOnClick;
        /// <summary>
        /// Y coordinate of the text's top edge. Zero doubles as "not started" in StartScrolling, so
        /// a paused offset of exactly 0 also restarts at the bottom.
        /// </summary>
        private float drawingY;
        private float moveDistance = 0.5f;
        private int updateInterval = 15;
        private Timer timer;

        public ScrollableTextControl()
        {
            // Repaints come on every tick, so double buffering with all painting done in WM_PAINT
            // avoids flicker.
            SetStyle(ControlStyles.UserPaint | ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }

        [Category("Behavior"),Browsable(true), DefaultValue(0.5f), Description("Distance to move the text on each scroll update")]
        public float MoveDistance
        {
            get { return moveDistance; }
            set { moveDistance = value; }
        }
        
        [Category("Behavior"), Browsable(true), DefaultValue(false), Description("Determines if the scrolling animation must be paused or resumed when the control is clicked")]
        public bool PauseOnClick
        {
            get { return pauseOnClick; }
            set { pauseOnClick = value; }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Browsable(true)]
        public override string Text
        {
            get {return base.Text;}
            set {base.Text = value;}
        }

        [Category("Behavior"), Browsable(true), DefaultValue(15), Description("Define the time, in milliseconds between updates")]
        public int UpdateInterval
        {
            get {return updateInterval;}
            set
            {
                updateInterval = value;
                // Before the timer is first created, the new value is only stored, and the Timer
                // getter applies it later.
                if(timer != null)
                    timer.Interval = value;
            }
        }

        protected Timer Timer
        {
            get
            {
                if(timer == null)
                {
                    timer = new Timer();
                    timer.Interval = updateInterval;
                    timer.Tick += new EventHandler(OnTimerTick);
                }
                return timer;
            }
        }

        public void StartScrolling()
        {
            // With Height 100, the text starts at y = 100, just below the visible area.
            if(drawingY == 0)
                drawingY = Height;
            Timer.Enabled = true;
        }
        
        public void StopScrolling()
        {
            Timer.Enabled = false;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if(!String.IsNullOrEmpty(Text))
            {
                // For text measuring 40 pixels high, the reset happens once drawingY goes below
                // -40, when the last line has left the top.
                if(drawingY < -GetTextHeight(e.Graphics))
                    drawingY = Height;
                e.Graphics.DrawString (Text, Font, new SolidBrush (ForeColor), new PointF(0,drawingY));
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if(pauseOnClick)
            {
                if(Timer.Enabled)
                    StopScrolling();
                else
                    StartScrolling();
            }
        }

        /// <summary>
        /// Measures at the control's width and adds one font line of height until every character
        /// fits, so the result is the wrapped height of the whole text.
        /// </summary>
        private float GetTextHeight(Graphics graphics)
        {
            StringFormat format = new StringFormat ();
            format.Alignment = StringAlignment.Near;
            int charCount = Text.Length;
            int fontHeight = Font.Height;
            RectangleF rectangle = new RectangleF(new PointF(), Size);
            int charsFitted;
            int linesFilled;
            SizeF calculatedSize;
            do
            {
                calculatedSize = graphics.MeasureString(Text, Font, rectangle.Size, format, out charsFitted, out linesFilled);
                if(charsFitted < charCount)
                    rectangle.Height += fontHeight;
            }
            while(charsFitted < charCount);
            return calculatedSize.Height;
        }
        
        private void OnTimerTick(object sender, System.EventArgs e)
        {
            // With the defaults of 0.5 pixels every 15 ms, the text moves about 33 pixels per
            // second.
            drawingY -= moveDistance;
            // Refresh paints synchronously, so each tick's offset is drawn before the next tick.
            this.Refresh();
        }
    }
}
