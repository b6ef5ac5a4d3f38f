#region Using directives

using System;
using System.ComponentModel;
using System.Windows.Forms;

#endregion

namespace PrireNor.PM.UI.Controls.CustomProperties
{
	/// <summary>
	/// One row of the custom properties panel: the attribute's title bar (ToolBar, with edit, delete,
	/// move, share buttons) above the editor control of the attribute. The row's Name is the
	/// attribute id and its Tag the attribute.
	/// </summary>
	public class CustomPropertyControl : UserControl
	{
		private readonly ToolBar _toolBar = new ToolBar();
		private readonly Panel _content = new Panel();
		private Control _control;
		private bool _isZoomButtonVisible;

		public CustomPropertyControl()
		{
			_toolBar.Dock = DockStyle.Top;
			_content.Dock = DockStyle.Fill;
			this.Controls.Add(_content);
			this.Controls.Add(_toolBar);

			// The toolbar's buttons act for the row, so their events are raised with the row as sender.
			_toolBar.EditControl += (s, e) => this.Raise(EditClick, e);
			_toolBar.DeleteControl += (s, e) => this.Raise(DeleteClick, e);
			_toolBar.UpControl += (s, e) => this.Raise(MoveUpClick, e);
			_toolBar.DownControl += (s, e) => this.Raise(MoveDownClick, e);
			_toolBar.ShareControl += (s, e) => this.Raise(ShareClick, e);
			_toolBar.ButtonsVisibleChanged += (s, e) => this.Raise(ToolbarButtonsVisibleChanged, e);
		}

		#region Properties

		/// <summary>
		/// The attribute's name shown in the title bar.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string ControlName
		{
			get { return _toolBar.TextTitle; }
			set { _toolBar.TextTitle = value; }
		}

		/// <summary>
		/// The editor of the attribute's value, filling the row under the title bar.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Control Control
		{
			get { return _control; }
			set
			{
				if (_control == value)
				{
					return;
				}
				this.RemoveControl();
				_control = value;
				if (_control != null)
				{
					_control.Dock = DockStyle.Fill;
					_control.GotFocus += this.OnEditorGotFocus;
					_content.Controls.Add(_control);
				}
			}
		}

		/// <summary>
		/// Whether the attribute's editor offers zooming (the text editors do).
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsZoomButtonAvailable { get; set; }

		/// <summary>
		/// Whether the zoom button shows; only where zooming is available.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsZoomButtonVisible
		{
			get { return _isZoomButtonVisible && this.IsZoomButtonAvailable; }
			set { _isZoomButtonVisible = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsShareButtonVisible
		{
			set { _toolBar.IsVisibleShareButton = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AreButtonsEnabled
		{
			set { _toolBar.IsEnabledButtons = value; }
		}

		/// <summary>
		/// A read-only row keeps its editor disabled.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsReadOnly
		{
			get { return _isReadOnly; }
			set
			{
				_isReadOnly = value;
				if (this.Control != null) this.Control.Enabled = !value;
			}
		}

		private bool _isReadOnly;

		#endregion

		#region Methods

		/// <summary>
		/// Takes the editor out of the row, leaving the row empty.
		/// </summary>
		public void RemoveControl()
		{
			if (_control != null)
			{
				_control.GotFocus -= this.OnEditorGotFocus;
				_content.Controls.Remove(_control);
				_control = null;
			}
		}

		/// <summary>
		/// Shows or hides the title bar's buttons.
		/// </summary>
		public void ChangeToolbarButtonsVisibility(bool areButtonsVisible)
		{
			_toolBar.ChangeButtonsVisibility(areButtonsVisible);
		}

		private void OnEditorGotFocus(object sender, EventArgs e)
		{
			this.OnGotFocus(e);
		}

		private void Raise(EventHandler handler, EventArgs e)
		{
			if (handler != null)
			{
				handler(this, e);
			}
		}

		#endregion

		#region Events

		public event EventHandler EditClick;

		public event EventHandler DeleteClick;

		public event EventHandler MoveUpClick;

		public event EventHandler MoveDownClick;

		public event EventHandler ShareClick;

		public event EventHandler ToolbarButtonsVisibleChanged;

		#endregion
	}
}
