// Stand-in for Crainiate ERM4's in-place label editor (Crainiate.ERM4.Editing.LabelEdit; not served by
// any registry): a WinForms control that holds the edited text and a selection (start/end), takes
// characters (Ctrl+Enter a new line), deletes, moves the caret, measures each character's box in its font
// and draws the text with the selection highlighted; Enter or leaving it ends the edit on its diagram.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Crainiate.ERM4
{
    /// <summary>What the diagram asks of its label editor.</summary>
    public interface ILabelEdit
    {
        string Text { get; set; }
        int SelectionStart { get; set; }
        int SelectionEnd { get; set; }
    }
}

namespace Crainiate.ERM4.Editing
{
    public class LabelEdit : Control, ILabelEdit
    {
        private int _start;
        private int _end;

        public LabelEdit()
        {
            SetStyle(ControlStyles.Selectable | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.White;
        }

        public int SelectionStart
        {
            get { return _start; }
            set { _start = Clamp(value); Invalidate(); }
        }

        public int SelectionEnd
        {
            get { return _end; }
            set { _end = Clamp(value); Invalidate(); }
        }

        private int Clamp(int value) { return Math.Max(0, Math.Min(value, (Text ?? string.Empty).Length)); }
        private int Low { get { return Math.Min(_start, _end); } }
        private int High { get { return Math.Max(_start, _end); } }

        /// <summary>Replaces the selection with the character and puts the caret after it.</summary>
        public virtual void SendCharacter(char value)
        {
            string text = Text ?? string.Empty;
            int low = Low;
            Text = text.Substring(0, low) + value + text.Substring(High);
            _start = _end = low + 1;
            Invalidate();
        }

        /// <summary>Deletes the selection, or the character after the caret.</summary>
        public virtual void SendDelete()
        {
            string text = Text ?? string.Empty;
            int low = Low, high = High;
            if (low == high && high < text.Length) high++;
            Text = text.Substring(0, low) + text.Substring(high);
            _start = _end = low;
            Invalidate();
        }

        public virtual void SendArrow(Keys key)
        {
            int caret = _end;
            if (key == Keys.Left) caret--;
            else if (key == Keys.Right) caret++;
            _start = _end = Clamp(caret);
            Invalidate();
        }

        public virtual void SendHome() { _start = _end = 0; Invalidate(); }
        public virtual void SendEnd() { _start = _end = (Text ?? string.Empty).Length; Invalidate(); }

        /// <summary>Readies the text layout (font and box) that MeasureCharacters uses.</summary>
        public virtual void MeasureText() { }

        /// <summary>The box of each character, laid out word-wrapped in the control's width.</summary>
        public virtual RectangleF[] MeasureCharacters()
        {
            string text = Text ?? string.Empty;
            RectangleF[] result = new RectangleF[text.Length];
            if (text.Length == 0) return result;
            using (Graphics g = CreateGraphics())
            using (StringFormat f = new StringFormat(StringFormat.GenericTypographic))
            {
                RectangleF layout = new RectangleF(0, 0, Math.Max(Width, 1), 10000);
                for (int i = 0; i < text.Length; i += 32)
                {
                    int n = Math.Min(32, text.Length - i);
                    CharacterRange[] ranges = new CharacterRange[n];
                    for (int j = 0; j < n; j++) ranges[j] = new CharacterRange(i + j, 1);
                    f.SetMeasurableCharacterRanges(ranges);
                    Region[] regions = g.MeasureCharacterRanges(text, Font, layout, f);
                    for (int j = 0; j < n; j++) result[i + j] = regions[j].GetBounds(g);
                }
            }
            return result;
        }

        protected override bool IsInputKey(Keys keyData) { return true; }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.KeyChar == '\b')
            {
                if (Low == High && Low > 0) _start = Low - 1;
                SendDelete();
            }
            else if (e.KeyChar == '\r') (Parent as Diagram)?.StopEdit();
            else if (!char.IsControl(e.KeyChar) || e.KeyChar == '\n') SendCharacter(e.KeyChar);
            e.Handled = true;
        }

        /// <summary>Leaving the editor ends the edit (the text goes to the label).</summary>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            (Parent as Diagram)?.StopEdit();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            switch (e.KeyCode)
            {
                case Keys.Left: case Keys.Right: SendArrow(e.KeyCode); break;
                case Keys.Home: SendHome(); break;
                case Keys.End: SendEnd(); break;
                case Keys.Delete: SendDelete(); break;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            _start = Clamp(_start);
            _end = Clamp(_end);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            string text = Text ?? string.Empty;
            using (StringFormat f = new StringFormat(StringFormat.GenericTypographic))
            {
                if (High > Low)
                {
                    RectangleF[] boxes = MeasureCharacters();
                    for (int i = Low; i < High && i < boxes.Length; i++) e.Graphics.FillRectangle(SystemBrushes.Highlight, boxes[i]);
                }
                e.Graphics.DrawString(text, Font, SystemBrushes.WindowText, new RectangleF(0, 0, Width, Height), f);
            }
        }
    }
}
