/*
 * Shows an image with a caption, an optional checkbox, and action buttons that appear only while
 * the mouse is over the tile. AddAction stores each action and creates a hidden button keyed by
 * its name, whose Tag points back to the action. PerformActionsLayout positions the buttons of
 * enabled actions, and SetMouseOver shows or hides them. Mouse events from the panel, picture,
 * caption, checkbox and buttons all go to the same handlers, so the tile acts as one hover and
 * click target. A click toggles the visible checkbox, and Description is shown as a tooltip on
 * hover.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;

namespace PrireNor.PM.UI.Controls.Common
{
    public partial class ThumbnailControl : UserControl
    {
        /// <summary>
        /// Tooltip text shown on hover; when it is null or empty, no tooltip is shown.
        /// </summary>
        private string _description;
        /// <summary>
        /// Not initialized, so it holds the enum's default value, Orientation.Horizontal, which
        /// matches the DefaultValue attribute.
        /// </summary>
        private Orientation _actionsOrientation;
        #region Actions

        private ContentAlignment _actionsAlignment = ContentAlignment.TopRight;
        /// <summary>
        /// Keeps insertion order, which is the order PerformActionsLayout places the buttons in.
        /// </summary>
        private List<ThumbnailAction> _actions = new List<ThumbnailAction>();
        /// <summary>
        /// One button per action, keyed by action name; the button's Tag holds the action, so
        /// GetAction and the click handler can recover it.
        /// </summary>
        private Dictionary<string, DevComponents.DotNetBar.ButtonX> _actionButtons = new Dictionary<string, DevComponents.DotNetBar.ButtonX>();
        private Size _actionButtonSize = new Size(20, 20);

        /// <summary>
        /// Changing the size re-runs the layout, which resizes and repositions only the buttons of
        /// enabled actions.
        /// </summary>
        [DefaultValue(typeof(Size), "20; 20")]
        [Category("Thumbnail"), Description("Defines the size for the action buttons")]
        public Size ActionButtonSize
        {
            get { return _actionButtonSize; }
            set
            {
                _actionButtonSize = value;

                PerformActionsLayout();
            }
        }

        [DefaultValue(ContentAlignment.TopRight)]
        [Category("Thumbnail"), Description("Defines the alignment for the actions")]
        public ContentAlignment ActionsAlignment
        {
            get { return _actionsAlignment; }
            set
            {
                _actionsAlignment = value;

                PerformActionsLayout();
            }
        }

        [Category("Thumbnail"), Description("Defines the orientation for the actions")]
        [DefaultValue(Orientation.Horizontal)]
        public Orientation ActionsOrientation
        {
            get { return _actionsOrientation; }
            set
            {
                _actionsOrientation = value;

                PerformActionsLayout();
            }
        }

        [Category("Thumbnail"), Description("Called when an action button is clicked")]
        public event EventHandler<ThumbnailActionEventArgs> ActionClick;
        #endregion

        #region Checkbox
        private ContentAlignment _checkBoxAlignment = ContentAlignment.TopLeft;
        private bool _checkOnClick = true;

        [DefaultValue(ContentAlignment.TopLeft)]
        [Category("Thumbnail"), Description("Thumbnail checkbox alignment")]
        public ContentAlignment CheckBoxAlignment
        {
            get { return _checkBoxAlignment; }
            set
            {
                _checkBoxAlignment = value;

                // Only the checkbox alignment setter moves the checkbox; the control's current
                // Width and Height are read at that moment.
                UpdateCheckBoxLocation();
            }
        }

        [DefaultValue(false)]
        [Category("Thumbnail"), Description("Thumbnail checkbox visibility")]
        public bool CheckBoxVisible
        {
            get { return cbCkeck.Visible; }
            set { cbCkeck.Visible = value; }
        }

        [DefaultValue(false)]
        [Category("Thumbnail"), Description("Thumbnail checkbox checked state")]
        public bool Checked
        {
            get { return cbCkeck.Checked; }
            // Setting this raises the checkbox's CheckedChangedEx event, which the designer wires
            // to OnCheckBoxCheckedChangedEx, so CheckedChanged also fires for changes made in
            // code.
            set { cbCkeck.Checked = value; }
        }

        [Category("Thumbnail"), Description("Called when the checkbox checked state has changed")]
        public event EventHandler CheckedChanged;
        #endregion

        #region Caption
        [Category("Thumbnail"), Description("The thumbnail caption text")]
        [Localizable(true)]
        public String Caption
        {
            get { return labCaption.Text; }
            set { labCaption.Text = value; }
        }

        /// <summary>
        /// Applied in OnClick, and only while the checkbox is visible.
        /// </summary>
        [DefaultValue(true)]
        [Category("Thumbnail"), Description("Determines if the CheckBox checked state changed when the thumbnail is Clicked")]
        public bool CheckOnClick
        {
            get { return _checkOnClick; }
            set { _checkOnClick = value; }
        }


        #endregion

        #region Description
        [Category("Thumbnail"), Description("The thumbnail tooltip text")]
        [Localizable(true)]
        public String Description
        {
            get { return _description; }
            set { _description = value; }
        }
        #endregion

        #region Image
        [Category("Thumbnail"), Description("The thumbnail image")]
        public Image Image
        {
            get { return pbThumbnail.Image; }
            set { pbThumbnail.Image = value; }
        }
        #endregion

        #region Constructor
        public ThumbnailControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Actions methods
        public void AddAction(ThumbnailAction action)
        {
            // An action is ignored if the same instance is already present or another action
            // already uses its name, because buttons are keyed by name.
            if (!_actions.Contains(action) && !_actionButtons.ContainsKey(action.Name))
            {
                _actions.Add(action);

                AddActionButton(action);

                PerformActionsLayout();
            }
        }

        public ThumbnailAction GetAction(string name)
        {
            if(_actionButtons.ContainsKey(name))
            {
                // The lookup goes through the button's Tag rather than the list, and it returns
                // null for an unknown name.
                return _actionButtons[name].Tag as ThumbnailAction;
            }

            return null;
        }

        public ThumbnailAction[] GetActions()
        {
            return _actions.ToArray();
        }

        /// <summary>
        /// Computes the total block size from the count of enabled actions, picks the block's
        /// top-left corner from the alignment with a 4-pixel margin, then places the buttons edge
        /// to edge. Buttons of disabled actions are neither moved nor resized. With no enabled
        /// actions, nothing changes.
        /// </summary>
        public virtual void PerformActionsLayout()
        {
            var enabled = new List<ThumbnailAction>();

            foreach (var act in _actions)
            {
                if (act.IsEnabled)
                {
                    enabled.Add(act);
                }
            }

            if (enabled.Count > 0)
            {
                var actionsSize = new Size();

                if (_actionsOrientation == Orientation.Horizontal)
                {
                    // Horizontal example: 3 enabled actions with 20x20 buttons give a block of
                    // 60x20.
                    actionsSize.Width = enabled.Count * _actionButtonSize.Width;
                    actionsSize.Height = _actionButtonSize.Height;
                }
                else
                {
                    actionsSize.Width = _actionButtonSize.Width;
                    actionsSize.Height = enabled.Count * _actionButtonSize.Height;
                }

                var initialLocation = new Point();

                // TopRight example on a 226x170 control with a 60x20 block: X = 226-60-4 = 162 and
                // Y = 4, so the buttons land at X 162, 182 and 202. If the alignment matches no
                // case, the start stays at (0, 0).
                switch (_actionsAlignment)
                {
                    case ContentAlignment.TopLeft:
                        initialLocation.X = 4;
                        initialLocation.Y = 4;
                        break;
                    case ContentAlignment.MiddleLeft:
                        initialLocation.X = 4;
                        // Vertical example on a 170-pixel-high control with 3 buttons: 170/2 -
                        // 60/2 = 55.
                        initialLocation.Y = (this.Height / 2) - (actionsSize.Height / 2);
                        break;
                    case ContentAlignment.BottomLeft:
                        initialLocation.X = 4;
                        initialLocation.Y = this.Height - actionsSize.Height - 4;
                        break;
                    case ContentAlignment.TopCenter:
                        initialLocation.X = (this.Width / 2) - (actionsSize.Width / 2);
                        initialLocation.Y = 4;
                        break;
                    case ContentAlignment.MiddleCenter:
                        initialLocation.X = (this.Width / 2) - (actionsSize.Width / 2);
                        initialLocation.Y = (this.Height / 2) - (actionsSize.Height / 2);
                        break;
                    case ContentAlignment.BottomCenter:
                        initialLocation.X = (this.Width / 2) - (actionsSize.Width / 2);
                        initialLocation.Y = this.Height - actionsSize.Height - 4;
                        break;
                    case ContentAlignment.TopRight:
                        initialLocation.X = this.Width - actionsSize.Width - 4;
                        initialLocation.Y = 4;
                        break;
                    case ContentAlignment.MiddleRight:
                        initialLocation.X = this.Width - actionsSize.Width - 4;
                        initialLocation.Y = (this.Height / 2) - (actionsSize.Height / 2);
                        break;
                    case ContentAlignment.BottomRight:
                        initialLocation.X = this.Width - actionsSize.Width - 4;
                        initialLocation.Y = this.Height - actionsSize.Height - 4;
                        break;
                }

                foreach (var action in enabled)
                {
                    // Buttons live in panContent, which is docked to fill at (0, 0), so control
                    // coordinates and panel coordinates are the same.
                    var actionButton = _actionButtons[action.Name];
                    actionButton.Size = _actionButtonSize;
                    actionButton.Location = initialLocation;

                    if (_actionsOrientation == Orientation.Horizontal)
                    {
                        initialLocation.X += _actionButtonSize.Width;
                    }
                    else
                    {
                        initialLocation.Y += _actionButtonSize.Height;
                    }
                }
            }
        }

        public void RemoveAction(ThumbnailAction action)
        {
            // Only an instance that was added is removed; the matching button is found by the
            // action's name.
            if(_actions.Contains(action))
            {
                _actions.Remove(action);

                RemoveActionButton(action);

                PerformActionsLayout();
            }
        }

        /// <summary>
        /// Showing reveals only the buttons of enabled actions, while hiding hides every button.
        /// Each call also raises the control's own MouseEnter or MouseLeave. Mouse moves call this
        /// with true, so MouseEnter is raised repeatedly while the pointer moves.
        /// </summary>
        public void SetMouseOver(bool mouseOver)
        {
            if (mouseOver)
            {
                foreach (var act in _actions)
                {
                    if (act.IsEnabled)
                    {
                        _actionButtons[act.Name].Visible = true;
                    }
                }

                panContent.SetMouseOver(true);

                OnMouseEnter(EventArgs.Empty);
            }
            else
            {
                foreach (var act in _actionButtons.Values)
                {
                    act.Visible = false;
                }

                panContent.SetMouseOver(false);

                // Hides the hover tooltip together with the buttons when the pointer leaves.
                superTooltip.HideTooltip();

                OnMouseLeave(EventArgs.Empty);
            }
        }
        #endregion

        #region Events
        protected virtual void OnActionClick(ThumbnailActionEventArgs e)
        {
            if (ActionClick != null)
            {
                ActionClick(this, e);
            }
        }

        protected virtual void OnCheckedChanged(EventArgs e)
        {
            if(CheckedChanged != null)
            {
                CheckedChanged(this, e);
            }
        }

        protected override void OnClick(EventArgs e)
        {
            // The toggle goes through Checked, so CheckedChanged fires before the Click event
            // raised by base.OnClick.
            if (_checkOnClick && cbCkeck.Visible)
            {
                cbCkeck.Checked = !cbCkeck.Checked;
            }

            base.OnClick(e);
        }
        #endregion

        #region Private methods
        private void AddActionButton(ThumbnailAction action)
        {
            var btn = new DevComponents.DotNetBar.ButtonX();
            btn.Image = action.Image;
            btn.BackColor = Color.Transparent;
            btn.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            btn.Size = _actionButtonSize;
            btn.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            btn.Text = String.Empty;
            btn.Tooltip = action.Description;
            // Starts hidden; SetMouseOver makes it visible when the pointer enters.
            btn.Visible = false;
            btn.Tag = action;

            // Button enter and leave use the same handlers as the rest of the tile, so moving onto
            // a button keeps the hover state.
            btn.Click += new EventHandler(OnActionButtonClick);
            btn.MouseEnter += new EventHandler(OnControlMouseEnter);
            btn.MouseLeave += new EventHandler(OnControlMouseLeave);

            _actionButtons.Add(action.Name, btn);

            panContent.Controls.Add(btn);

            // Brought to the front so the button is drawn above the picture box and caption, which
            // share panContent.
            btn.BringToFront();
        }

        private void RemoveActionButton(ThumbnailAction action)
        {
            var btn = _actionButtons[action.Name];

            _actionButtons.Remove(action.Name);

            panContent.Controls.Remove(btn);

            // Detaches the handlers attached in AddActionButton before the button is disposed.
            btn.Click -= new EventHandler(OnActionButtonClick);
            btn.MouseEnter -= new EventHandler(OnControlMouseEnter);
            btn.MouseLeave -= new EventHandler(OnControlMouseLeave);

            btn.Dispose();
        }

        private void UpdateCheckBoxLocation()
        {
            switch (_checkBoxAlignment)
            {
                case ContentAlignment.TopLeft:
                    cbCkeck.Location = new Point(4, 4);
                    break;
                case ContentAlignment.MiddleLeft:
                    // MiddleLeft example with the 17-pixel checkbox on a 170-pixel-high control: Y
                    // = 85 - 8 = 77, since integer division drops the half.
                    cbCkeck.Location = new Point(4, this.Height / 2 - cbCkeck.Height / 2);
                    break;
                case ContentAlignment.BottomLeft:
                    cbCkeck.Location = new Point(4, this.Height - cbCkeck.Height - 4);
                    break;
                case ContentAlignment.TopCenter:
                    cbCkeck.Location = new Point(this.Width / 2 - cbCkeck.Width / 2, 4);
                    break;
                case ContentAlignment.MiddleCenter:
                    cbCkeck.Location = new Point(this.Width / 2 - cbCkeck.Width / 2, this.Height / 2 - cbCkeck.Height / 2);
                    break;
                case ContentAlignment.BottomCenter:
                    cbCkeck.Location = new Point(this.Width / 2 - cbCkeck.Width / 2, this.Height - cbCkeck.Height - 4);
                    break;
                case ContentAlignment.TopRight:
                    // TopRight example: 226 - 17 - 4 = 205.
                    cbCkeck.Location = new Point(this.Width - cbCkeck.Width - 4, 4);
                    break;
                case ContentAlignment.MiddleRight:
                    cbCkeck.Location = new Point(this.Width - cbCkeck.Width - 4, this.Height / 2 - cbCkeck.Height / 2);
                    break;
                case ContentAlignment.BottomRight:
                    cbCkeck.Location = new Point(this.Width - cbCkeck.Width - 4, this.Height - cbCkeck.Height - 4);
                    break;
            }
        }

        private void OnActionButtonClick(object sender, EventArgs e)
        {
            var btn = sender as DevComponents.DotNetBar.ButtonX;

            if (btn != null)
            {
                var action = btn.Tag as ThumbnailAction;

                if (action != null)
                {
                    OnActionClick(new ThumbnailActionEventArgs(action));
                }
            }
        }

        private void OnCheckBoxCheckedChangedEx(object sender, CheckBoxXChangeEventArgs e)
        {
            OnCheckedChanged(EventArgs.Empty);
        }

        private void OnControlClick(object sender, EventArgs e)
        {
            // Clicks on the panel, picture and caption are routed to the control's own OnClick, so
            // they toggle the checkbox and raise Click.
            OnClick(e);
        }

        private void OnControlMouseEnter(object sender, EventArgs e)
        {
            SetMouseOver(true);
        }

        /// <summary>
        /// Leaving one child can mean the pointer moved into another child. Hover is cleared only
        /// when the cursor is really outside the control's client rectangle.
        /// </summary>
        private void OnControlMouseLeave(object sender, EventArgs e)
        {
            var clientPoint = PointToClient(MousePosition);

            var clientRect = this.ClientRectangle;

            if (!clientRect.Contains(clientPoint))
            {
                SetMouseOver(false);
            }
        }

        private void OnControlMouseHover(object sender, System.EventArgs e)
        {
            if (!String.IsNullOrEmpty(_description) && !superTooltip.IsTooltipVisible)
            {
                 // The tooltip info is registered on the picture box only the first time. Hover
                 // over the panel or caption also shows it, anchored to the picture box.
                 if (superTooltip.GetSuperTooltip(pbThumbnail) == null)
                {
                    superTooltip.SetSuperTooltip(pbThumbnail, new DevComponents.DotNetBar.SuperTooltipInfo(String.Empty, String.Empty, _description, null, null, DevComponents.DotNetBar.eTooltipColor.Gray));
                }

                     superTooltip.ShowTooltip(pbThumbnail);
                }
        }

        private void OnControlMouseMove(object sender, MouseEventArgs e)
        {
            SetMouseOver(true);
        }
        #endregion
    }
}
