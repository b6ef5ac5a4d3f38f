#region Using directives

using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevComponents.DotNetBar;

#endregion

namespace PrireNor.PM.UI.Controls.CustomProperties
{
	/// <summary>
	/// Represents the ToolBar Control
	/// </summary>
	public partial class ToolBar : UserControl
	{
		/// <summary>
		/// When true, hovering over the title flips the button panel between shown and hidden. When
		/// false, hovering leaves the panel as it is.
		/// </summary>
		private bool hideBar = true;

		/// <summary>
		/// Initializes a new instance of the<see cref="ToolBar"/> class.
		/// </summary>
		public ToolBar()
		{
			// This builds the title label and the button panel. The button images set here can be
			// replaced through the Image setters.
			InitializeComponent();
		}

		/// <summary>
		/// Gets or sets the text title.
		/// </summary>
		/// <value>The text title.</value>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string TextTitle
		{
			// The title is the text of the ulName link label, the same control whose hover toggles
			// the buttons.
			get { return ulName.Text; }
			set { ulName.Text = value; }
		}

		/// <summary>
		/// Sets whether is visible AddButton
		/// </summary> 
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsVisibleAddButton
		{
			// This is write-only, so the current visibility can't be read back through this
			// control.
			set { btnAdd.Visible = value; }
		}

		/// <summary>
		/// Sets whether is visible ShareButton
		/// </summary> 
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsVisibleShareButton
		{
			set { btnShare.Visible = value; }
		}

		/// <summary>
		/// Sets the image of the AddButton
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Drawing.Image AddButtonImage
		{
			set { btnAdd.Image = value; }
		}

		/// <summary>
		/// Sets the image of the EditButton
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Drawing.Image EditButtonImage
		{
			set { btnEdit.Image = value; }
		}

		/// <summary>
		/// Sets the image of the RemoveButton
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Drawing.Image RemoveButtonImage
		{
			set { btnDelete.Image = value; }
		}

		/// <summary>
		/// Determine or get set property HideBar
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HideBar
		{
			get { return hideBar; }
			// It is read on every hover, so a change takes effect at the next hover.
			set { hideBar = value; }
		}


		/// <summary>
		/// Sets whether is visible all buttons
		/// in the bar
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsEnabledButtons
		{
			// This changes Visible, not Enabled, and leaves btnAdd alone. btnAdd's visibility is
			// set only through IsVisibleAddButton.
			set
			{
				btnShare.Visible = value;
				btnDelete.Visible = value;
				btnDown.Visible = value;
				btnEdit.Visible = value;
				btnUp.Visible = value;
			}
		}

		/// <summary>
		/// Sets whether is enabled ShareButton
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsEnabledShareButton
		{
			// This only changes Enabled, so a share button hidden by IsVisibleShareButton or
			// IsEnabledButtons stays hidden.
			set { btnShare.Enabled = value; }
		}

		/// <summary>
		/// Changes the visibility of the buttons
		/// </summary>
		/// <param name="areButtonsVisible">True if the buttons are visible</param>
		public void ChangeButtonsVisibility(bool areButtonsVisible)
		{
			// This hides or shows the whole panel at once. The per-button Visible flags are kept,
			// so the buttons come back in their earlier state when the panel is shown again.
			panelExButtons.Visible = areButtonsVisible;
		}

		#region Events

		/// <summary>
		/// Represents the add button in the toll bar control
		/// </summary>
		public event System.EventHandler AddControl;

		/// <summary>
		/// Represents the delete button in the toll bar control
		/// </summary>
		public event System.EventHandler DeleteControl;

		/// <summary>
		/// Represents the up button in the toll bar control
		/// </summary>
		public event System.EventHandler UpControl;

		/// <summary>
		/// Represents the down button in the toll bar control
		/// </summary>
		public event System.EventHandler DownControl;

		/// <summary>
		/// Represents the edit button in the toll bar control
		/// </summary>
		public event System.EventHandler EditControl;

		/// <summary>
		/// Represents the share button in the toll bar control
		/// </summary>
		public event System.EventHandler ShareControl;

		/// <summary>
		/// Represents the buttons visible changed in the toll bar control
		/// </summary>
		public event System.EventHandler ButtonsVisibleChanged;

		#endregion

		#region Event handling

		/// <summary>
		/// Call the delegate event AddControl
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnAddControl(EventArgs e)
		{
			// An event with no subscribers is null, so raising is skipped when nothing is
			// attached. The same check guards each On method below.
			if (AddControl != null)
			{
				AddControl(this, e);
			}
		}

		/// <summary>
		/// Call the delegate event DeleteControl
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnDeleteControl(EventArgs e)
		{
			if (DeleteControl != null)
			{
				DeleteControl(this, e);
			}
		}

		/// <summary>
		/// Call the delegate event UpControl
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnUpControl(EventArgs e)
		{
			if (UpControl != null)
			{
				UpControl(this, e);
			}
		}

		/// <summary>
		/// Call the delegate event DownControl
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnDownControl(EventArgs e)
		{
			if (DownControl != null)
			{
				DownControl(this, e);
			}
		}

		/// <summary>
		/// Call the delegate event EditControl
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnEditControl(EventArgs e)
		{
			if (EditControl != null)
			{
				EditControl(this, e);
			}
		}

		/// <summary>
		/// Call the delegate event ShareControl
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnShareControl(EventArgs e)
		{
			if (ShareControl != null)
			{
				ShareControl(this, e);
			}
		}

		/// <summary>
		/// Call the delegate event ButtonsVisibleChanged
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnButtonsVisibleChanged(EventArgs e)
		{
			if (ButtonsVisibleChanged != null)
			{
				ButtonsVisibleChanged(this, e);
			}
		}

		#endregion

		#region Events handlers

		/// <summary>
		/// Handles the Click event of the btnAdd control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			// Button clicks pass the button's EventArgs on unchanged, and subscribers receive the
			// ToolBar itself as sender, not the button.
			OnAddControl(e);
		}

		/// <summary>
		/// Handles the Click event of the btnUp control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnUp_Click(object sender, System.EventArgs e)
		{
			OnUpControl(e);
		}

		/// <summary>
		/// Handles the Click event of the btnDown control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnDown_Click(object sender, System.EventArgs e)
		{
			OnDownControl(e);
		}

		/// <summary>
		/// Handles the Click event of the btnEdit control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnEdit_Click(object sender, System.EventArgs e)
		{
			OnEditControl(e);
		}

		/// <summary>
		/// Handles the Click event of the btnDelete control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			OnDeleteControl(e);
		}

		/// <summary>
		/// Handles the Click event of the btnShare control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnShare_Click(object sender, System.EventArgs e)
		{
			OnShareControl(e);
		}

		/// <summary>
		/// Handles the MouseHover event of the ulName control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void ulName_MouseHover(object sender, System.EventArgs e)
		{
			// With HideBar false, hovering does nothing, so the panel keeps whatever
			// ChangeButtonsVisibility last set.
			if (hideBar)
			{
				// The event is raised before the flip, so handlers still read the panel's old
				// visibility. Each hover inverts it, so a second hover hides a panel the first one
				// showed.
				OnButtonsVisibleChanged(e);
				ChangeButtonsVisibility(!panelExButtons.Visible);
			}
		}

		#endregion
	}
}
