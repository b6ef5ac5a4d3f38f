/*
 * Shows a clickable title bar above an optional caption and a contents panel that starts hidden.
 * Clicking the title flips IsExpanded, whose setter shows or hides the contents and then raises
 * Expanded or Collapsed. Callers put their own controls into ContentsPanel and can call
 * AdjustToParent to stretch the panel to its parent's right edge.
 */
using System;
using System.Windows.Forms;

namespace Vision.Forms.Controls
{
    /// <summary>
    /// Collapsible "more info" panel: a title bar that expands or collapses a contents panel,
    /// raising Expanded and Collapsed.
    /// </summary>
    public class CtrlDialogPanel : UserControl
    {
        private readonly Label _lblTitle;
        private readonly Label _lblCaption;
        private readonly Panel _contentsPanel;
        private bool _expanded;

        public event EventHandler Expanded;
        public event EventHandler Collapsed;

        public CtrlDialogPanel()
        {
            _lblTitle = new Label { Dock = DockStyle.Top, Height = 10, Cursor = Cursors.Hand };
            _lblCaption = new Label { Dock = DockStyle.Top, AutoSize = true };
            _contentsPanel = new Panel { Dock = DockStyle.Fill, Visible = false };
            // Goes through the property rather than the field, so the contents visibility and the
            // events stay in step with the flag.
            _lblTitle.Click += delegate { IsExpanded = !IsExpanded; };
            // Docked siblings are laid out from the last added to the first. The title therefore
            // sits on top with the caption below it, and the Fill panel, added first, takes the
            // space left over.
            this.Controls.Add(_contentsPanel);
            this.Controls.Add(_lblCaption);
            this.Controls.Add(_lblTitle);
        }

        public string Title
        {
            get { return _lblTitle.Text; }
            set { _lblTitle.Text = value; }
        }

        public string Caption
        {
            get { return _lblCaption.Text; }
            set { _lblCaption.Text = value; }
        }

        public Panel ContentsPanel
        {
            get { return _contentsPanel; }
        }

        public bool IsExpanded
        {
            get { return _expanded; }
            set
            {
                // Setting the current value again returns here, so no event is raised for a
                // non-change.
                if (_expanded == value)
                    return;
                _expanded = value;
                _contentsPanel.Visible = value;
                if (value)
                {
                    if (Expanded != null) Expanded(this, EventArgs.Empty);
                }
                else if (Collapsed != null)
                {
                    Collapsed(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Takes the width of the parent's client area.
        /// </summary>
        public void AdjustToParent()
        {
            // Example: a parent client width of 400 with Left at 12 gives a width of 388, so the
            // right edges meet; with no parent nothing changes.
            if (Parent != null)
                Width = Parent.ClientSize.Width - Left;
        }
    }
}
