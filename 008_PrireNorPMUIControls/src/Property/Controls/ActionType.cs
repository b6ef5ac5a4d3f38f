/*
 * Edits which source a presentation action of a graphical element points to: the element's
 * documentation text, direct content (a typed URL or text, or a picked file copied into the
 * project temp folder), or one of the element's extended attributes. ChangeActionType resets the
 * controls and shows the ones that suit the action type, then CreateExtendedAttributeButtons fills
 * the extended-attribute drop-down with clones of the attributes whose type fits. The three
 * radio-style check boxes call ChangeControlsState, which enables only the group of the chosen
 * source. The Action getter reads that state back into a new PresentationAction, and the setter
 * replays a saved action into the controls. Element, ExtendedAttributes and
 * ExtendedAttributeValues are read by the getter and by the attribute lookups, so they need to be
 * set before Action is used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.BusinessEntities;
using System.IO;
using PrireNor.PM.BusinessEntities.Actions;
using Infragistics.Win.Misc;
using PrireNor.PM.BusinessEntities.Documentation;
using Infragistics.Win.FormattedLinkLabel;
using PrireNor.PM.UI.Controls.Common;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
using PrireNor.PM.BusinessLogic.Util;
using Infragistics.Win.UltraWinEditors;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Resources;

namespace PrireNor.PM.UI.Controls.Property.Controls
{
	/// <summary>
	/// Action type
	/// </summary>
	public partial class ActionType : UserControl
	{
		#region Fields

		/// <summary>
		/// All extended attributes defined for elements; CreateExtendedAttributeButtons filters
		/// them by action type, and the Action setter looks up the saved attribute by id here. When
		/// null, the drop-down stays empty.
		/// </summary>
		ExtendedAttributeCollection<PrireNor.PM.BusinessEntities.BPMN20.ElementType> _extendedAttributes;
		/// <summary>
		/// Current element's values for the extended attributes, looked up by attribute id in
		/// GetExtendedAttributeContent; when null, every attribute reads as an empty string.
		/// </summary>
		ExtendedAttributeValueCollection _extendedAttributesValues;
		/// <summary>
		/// Element being edited; its Id names the copied attachment file and its Documentation
		/// fills the description editor.
		/// </summary>
		GraphicalElementBase _element;
		/// <summary>
		/// Designer positions of the description label, radio and editor, captured in the
		/// constructor so CreateExtendedAttributeButtons can move them back after shifting them
		/// into the extended-attribute row.
		/// </summary>
		Point _labelDescPoint;
		Point _chkDescPoint;
		Point _textDescPoint;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or set the extended attributes.
		/// </summary>
		/// <value>The extended attributes.</value>
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[System.ComponentModel.Browsable(false)]
		public ExtendedAttributeCollection<PrireNor.PM.BusinessEntities.BPMN20.ElementType> ExtendedAttributes
		{
			get { return _extendedAttributes; }
			set { _extendedAttributes = value; }
		}

		/// <summary>
		/// Gets or set the extended attributes values.
		/// </summary>
		/// <value>The extended attributes values.</value>
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ExtendedAttributeValueCollection ExtendedAttributeValues
		{
			get { return _extendedAttributesValues; }
			set { _extendedAttributesValues = value; }
		}

		/// <summary>
		/// Gets or sets the project temp path.
		/// </summary>
		/// <value>The project temp path.</value>
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[System.ComponentModel.Browsable(false)]
		public string ProjectTempPath
		{
			// Folder that receives copied attachments; the Action getter and CreateAttachFile
			// append a separator, the element id and the source file's extension to it.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the model directory.
		/// </summary>
		/// <value>The model directory.</value>
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[System.ComponentModel.Browsable(false)]
		public string ModelDirectory
		{
			// Used only to resolve a relative FileAttachment value before checking that the file
			// exists; null or empty leaves the value as it is.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the action.
		/// </summary>
		/// <value>The action.</value>
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PresentationAction Action
		{
			// Builds a new PresentationAction on each read from the checked radio, testing
			// description first, then content, then extended attribute; when none is checked, no
			// field of the new action is set here.
			get
			{
				PresentationAction action = new PresentationAction();

				if (this.ckbDescription.Checked)
				{
					// The editor's Value is stored as Content and its Text as the display name.
					action.Content = this.ulDescriptionText.Value.ToString();
					action.DisplayName = this.ulDescriptionText.Text;
					action.TypeValue = ActionTypeValue.Message;
				}
				else if (this.ckbContent.Checked)
				{
					// For file types the content is the temp copy path, rebuilt from the same
					// parts CreateAttachFile used, e.g. ProjectTempPath "C:\tmp", element id G and
					// picked "a.png" give "C:\tmp\G.png". With no file name or a missing file,
					// only TypeValue is set.
					if (this.Type == PrireNor.PM.BusinessEntities.ActionType.Attachment || this.Type == PrireNor.PM.BusinessEntities.ActionType.Image)
					{
						if (!string.IsNullOrEmpty(this.openFile.FileName))
						{
							FileInfo file = new FileInfo(this.openFile.FileName);

							if (file.Exists)
							{
								action.Content = this.ProjectTempPath + Path.DirectorySeparatorChar + _element.Id.ToString() + file.Extension;
								action.DisplayName = this.uteContent.Text;
							}
						}
					}
					else
					{
						// For WebPage and Text the typed text is both content and display name.
						action.Content = this.uteContent.Text;
						action.DisplayName = this.uteContent.Text;
					}

					action.TypeValue = ActionTypeValue.Attachments;
				}
				else if (this.ckbExtendedAttribute.Checked)
				{
					// The attribute comes from the checked drop-down item; with no checked item
					// the action's fields are not set here.
					ExtendedAttribute<PrireNor.PM.BusinessEntities.BPMN20.ElementType> attributeSelected = this.GetExtendedAttributeSelected();
					if (attributeSelected != null)
					{
						// Content holds the attribute id as text, while the display name is the
						// element's current value for that attribute.
						action.Content = attributeSelected.Id.ToString();
						action.DisplayName = this.GetExtendedAttributeContent(attributeSelected.Id);
						action.ExtendedAttributeId = attributeSelected.Id;
						action.TypeValue = ActionTypeValue.ExtendedAttribute;
					}
				}

				return action;
			}
			set
			{
				PresentationAction action = value;

				// A null action only selects the content source; the visible controls and the type
				// stay as they are.
				if (value == null)
				{
					this.ChangeControlsState(ActionTypeValue.Attachments);
				}
				else
				{

					// ChangeActionType runs first because it clears the content box, file name and
					// extended-attribute text and rebuilds the drop-down; values restored below
					// would be wiped if set before it.
					this.ChangeActionType(action.Type);
					this.ChangeControlsState(action.TypeValue);
				
					if (action.TypeValue == ActionTypeValue.ExtendedAttribute)
					{
						// Rebuilding here guarantees the items exist before
						// SetExtendedAttributeValueInControls marks the saved attribute as
						// checked.
						this.CreateExtendedAttributeButtons(action.Type);
						if (action.ExtendedAttributeId != null)
						{
							// The saved id is looked up in the full attribute collection; the
							// drop-down item is then matched by id, since the items hold clones.
							this.SetExtendedAttributeValueInControls(this._extendedAttributes[(Guid)action.ExtendedAttributeId]);
						}
						
					}																								
					else if (action.TypeValue == ActionTypeValue.Attachments)
					{
						this.uteContent.Text = action.DisplayName;
						if (action.Type == PrireNor.PM.BusinessEntities.ActionType.Attachment || action.Type == PrireNor.PM.BusinessEntities.ActionType.Image)
						{
							// For file types the saved Content, the temp copy path, becomes the
							// dialog's file name, so the getter can rebuild the same action and a
							// click on the box can open it.
							this.openFile.FileName = action.Content;
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets the element.
		/// </summary>
		/// <value>The element.</value>
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[System.ComponentModel.Browsable(false)]
		public GraphicalElementBase Element
		{
			set
			{
				// Write-only: stores the element for its id and copies its documentation into the
				// description editor; null keeps the editor's previous value.
				_element = value;
				if (_element != null)
				{
					ulDescriptionText.Value = _element.Documentation;
				}
			}
		}

		/// <summary>
		/// Gets or sets the type.
		/// </summary>
		/// <value>The type.</value>
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PrireNor.PM.BusinessEntities.ActionType Type { get; set; }

		#endregion

		/// <summary>
		/// Default Constructor
		/// </summary>
		public ActionType()
		{
			InitializeComponent();

			// Read after InitializeComponent has applied the resource layout, so these are the
			// designer positions of the description row.
			this._labelDescPoint = this.ulDescription.Location;
			this._chkDescPoint = this.ckbDescription.Location;
			this._textDescPoint = this.ulDescriptionText.Location;
		}

		/// <summary>
		/// Change the action type
		/// </summary>
		/// <param name="type">Action type to change</param>
		public void ChangeActionType(PrireNor.PM.BusinessEntities.ActionType type)
		{
			// Resets everything to one baseline first: content and extended-attribute groups
			// shown, description group hidden, content read-only, filter and texts cleared; each
			// case below only changes what differs for its type.
			this.openFile.FileName = string.Empty;
			this.uteContent.Text = string.Empty;
			this.ckbContent.Visible = true;
			this.uteContent.Visible = true;
			this.uteContent.ReadOnly = true;
			this.btnOpen.Visible = true;
			this.openFile.Filter = string.Empty;
			this.uteExtendedAttribute.Text = string.Empty;
			this.ckbExtendedAttribute.Visible = true;
			this.btnExtendedAttribute.Visible = true;
			this.uteExtendedAttribute.Visible = true;
			this.ulExtAttribute.Visible = true;
			this.ulNew.Visible = true;
			this.ckbDescription.Visible = false;
			this.ulDescriptionText.Visible = false;
			this.ulDescription.Visible = false;

			switch (type)
			{

				// Action hides both source groups; the description group stays hidden from the
				// baseline and CreateExtendedAttributeButtons does nothing for Action, so no
				// source is shown.
				case PrireNor.PM.BusinessEntities.ActionType.Action:
					this.ckbContent.Visible = false;
					this.btnOpen.Visible = false;
					this.uteContent.Visible = false;
					this.ckbExtendedAttribute.Visible = false;
					this.btnExtendedAttribute.Visible = false;
					this.uteExtendedAttribute.Visible = false;
					this.ulExtAttribute.Visible = false;
					this.ulNew.Visible = false;
					this.btnOpen.Image = null;										

					break;

				case PrireNor.PM.BusinessEntities.ActionType.WebPage:
					// WebPage prefills the scheme and lets the user type the address.
					this.uteContent.Text = "http://";					
					this.btnOpen.Image = Resources.UI.Controls.Images.link;
					this.uteContent.ReadOnly = false;
					break;

				case PrireNor.PM.BusinessEntities.ActionType.Attachment:					
					this.btnOpen.Image = Resources.UI.Controls.Images.file;
					break;

				case PrireNor.PM.BusinessEntities.ActionType.Image:
					// Only Image sets a file filter; Attachment keeps the empty filter from the
					// baseline.
					this.openFile.Filter = CaptionStrings.AttachmentsCustomProperty;
					this.btnOpen.Image = Resources.UI.Controls.Images.image;
					break;

				// Text also shows the description group, so a text action can use the element's
				// documentation as its source; the content box is editable.
				case PrireNor.PM.BusinessEntities.ActionType.Text:
					this.btnOpen.Image = Resources.UI.Controls.Images.text;					
					this.ulNew.Visible = true;
					this.uteContent.ReadOnly = false;
					this.ckbDescription.Visible = true;
					this.ulDescriptionText.Visible = true;
					this.ulDescription.Visible = true;
					this.ckbContent.Visible = true;
					break;

				// Other types keep the baseline.
				default:
					break; ;
			}

			// Runs last because it overrides the visibility set above depending on whether any
			// attribute fits the type.
			this.CreateExtendedAttributeButtons(type);
		}

		#region Private Methods
		/// <summary>
		/// Create a attach file.
		/// </summary>
		/// <param name="fileName">File name.</param>		
		private string CreateAttachFile(string fileName)
		{
			// Copies the picked file into ProjectTempPath named after the element id plus the
			// source extension, e.g. "report.pdf" for element id G becomes ProjectTempPath +
			// separator + "G.pdf", and returns just the source file name for display. A null or
			// empty name returns an empty string.
			if (!string.IsNullOrEmpty(fileName))
			{
				FileInfo file = new FileInfo(fileName);

				if (file.Exists)
				{
					string newFileName = this.ProjectTempPath + Path.DirectorySeparatorChar + _element.Id.ToString() + file.Extension;

					// The folder is created when missing so the copy has a target.
					if (!Directory.Exists(this.ProjectTempPath))
					{
						Directory.CreateDirectory(this.ProjectTempPath);
					}

					var fileNewName = new FileInfo(newFileName);

					// The copy happens only when nothing exists at ProjectTempPath joined directly
					// to the source file name; an earlier copy for the same element is deleted
					// first because File.Copy with two arguments does not overwrite.
					if (!File.Exists(this.ProjectTempPath + file.Name))
					{
						if (fileNewName.Exists)
						{
							fileNewName.Delete();
						}

						File.Copy(file.FullName, newFileName);
					}
				}

				// The source file name is returned whether or not the file exists.
				return file.Name;
			}

			return string.Empty;
		}

		/// <summary>
		/// Shows the big text area.
		/// </summary>
		/// <param name="value">The text.</param>
		/// <returns>Text</returns>
		private String ShowBigTextArea(String value)
		{
			// The original value is returned unless the dialog ends with OK, so cancelling keeps
			// the previous text.
			string newValue = value;

			using (ControlDialog dialog = new ControlDialog())
			{
				dialog.Text = CaptionStrings.EditFields;
				dialog.MaximizeBox = true;
				dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
				// The dialog cannot shrink below 500 by 500 pixels.
				dialog.MinimumSize = new System.Drawing.Size(500, 500);
				dialog.AutoScroll = true;

				using (TextBoxX textBox = new TextBoxX())
				{
					textBox.Multiline = true;
					textBox.ScrollBars = ScrollBars.Both;
					textBox.Height = 75;
					textBox.Text = newValue;
					textBox.AcceptsReturn = true;
					textBox.ScrollBars = ScrollBars.Both;
					dialog.Control = textBox;
					if (dialog.ShowDialog() == DialogResult.OK)
					{
						newValue = textBox.Text;
					}
				}
			}

			return newValue;
		}

		/// <summary>
		/// Executes the action.
		/// </summary>
		private void ExecuteAction()
		{
			// The open button acts by Type: file types show the file picker, whose FileOk handler
			// makes the copy; WebPage opens the typed address; Text opens a larger multi-line
			// editor and writes the result back; other types do nothing.
			if (this.Type == PrireNor.PM.BusinessEntities.ActionType.Attachment || this.Type == PrireNor.PM.BusinessEntities.ActionType.Image)
			{
				this.openFile.ShowDialog();
			}
			else if (this.Type == PrireNor.PM.BusinessEntities.ActionType.WebPage)
			{
				OS.OpenUrl(this.uteContent.Text);
			}
			else if (this.Type == PrireNor.PM.BusinessEntities.ActionType.Text)
			{
				this.uteContent.Text = this.ShowBigTextArea(this.uteContent.Text);
			}
		}

		/// <summary>
		/// Create the extends attribute buttons
		/// </summary>
		/// <param name="type">type</param>
		private void CreateExtendedAttributeButtons(PrireNor.PM.BusinessEntities.ActionType type)
		{
			// Action gets no drop-down, and its controls stay as ChangeActionType left them.
			if (type != PrireNor.PM.BusinessEntities.ActionType.Action)
			{
				bool assigned = false;
				// Cleared on every call so items from a previous type do not remain.
				this.btnExtendedAttribute.SubItems.Clear();
				if (this._extendedAttributes != null)
				{
					List<ExtendedAttribute<PrireNor.PM.BusinessEntities.BPMN20.ElementType>> attributes = new List<ExtendedAttribute<PrireNor.PM.BusinessEntities.BPMN20.ElementType>>();
					List<PrireNor.PM.BusinessEntities.Documentation.ExtendedAttributeType> types = this.GetExtendedAttributeTypes(type);
					// Keeps only attributes whose AttributeType is in the list for this action
					// type, e.g. WebPage keeps Url attributes only.
					foreach (ExtendedAttribute<PrireNor.PM.BusinessEntities.BPMN20.ElementType> attribute in this._extendedAttributes)
					{
						if (types.Contains(attribute.AttributeType))
						{
							attributes.Add(attribute);
						}
					}
					foreach (ExtendedAttribute<PrireNor.PM.BusinessEntities.BPMN20.ElementType> extendedAttribute in attributes)
					{
						DevComponents.DotNetBar.ButtonItem buttonItem = new DevComponents.DotNetBar.ButtonItem();
						buttonItem.Name = extendedAttribute.Name;
						buttonItem.Text = extendedAttribute.Name;
						// Each item carries a clone of its attribute in Tag, so selection code
						// matches items by Id rather than by reference.
						buttonItem.Tag = extendedAttribute.Clone();
						buttonItem.Click += new EventHandler(this.ExtendedAttributeItem_Click);
						// Uses the open button's image, which ChangeActionType sets before calling
						// this, so items show the icon of the current type.
						buttonItem.Image = this.btnOpen.Image;
						this.btnExtendedAttribute.SubItems.Add(buttonItem);
						assigned = true;
					}
					this.btnExtendedAttribute.Refresh();
				}
				// assigned is true only when at least one item was added; the extended-attribute
				// group, the content radio and its label follow it.
				this.uteExtendedAttribute.Visible = assigned;
				this.btnExtendedAttribute.Visible = assigned;
				this.ckbExtendedAttribute.Visible = assigned;
				this.ulExtAttribute.Visible = assigned;
				this.ckbContent.Visible = assigned;
				this.ulNew.Visible = assigned;
				// Without attributes, Text moves the description row into the empty
				// extended-attribute row and keeps the content radio, leaving two choices, while
				// other types hide the content radio; with attributes, the description row returns
				// to the positions saved in the constructor.
				if (!assigned)
				{
					this.ckbContent.Visible = false;
					if (type == PrireNor.PM.BusinessEntities.ActionType.Text)
					{
						this.ulDescription.Location = this.ulExtAttribute.Location;
						this.ckbDescription.Location = this.ckbExtendedAttribute.Location;
						this.ulDescriptionText.Location = this.uteExtendedAttribute.Location;
						this.ckbContent.Visible = true;
						this.ulNew.Visible = true;
					}
				}
				else
				{
					this.ulDescription.Location = this._labelDescPoint;
					this.ckbDescription.Location = this._chkDescPoint;
					this.ulDescriptionText.Location = this._textDescPoint;
					this.ckbContent.Visible = true;
				}
			}
		}

		/// <summary>
		/// Set the extended attribute value in the controls.
		/// </summary>
		/// <param name="extendedAttribute">The attribute selected.</param>
		private void SetExtendedAttributeValueInControls(ExtendedAttribute<PrireNor.PM.BusinessEntities.BPMN20.ElementType> extendedAttribute)
		{
			// A null attribute is ignored; an empty stored value leaves both the editor text and
			// the checked item unchanged.
			if (extendedAttribute == null) return;

			string value = GetExtendedAttributeContent(extendedAttribute.Id);
			if (!string.IsNullOrEmpty(value))
			{
				// FileAttachment values may be relative, so they are resolved against
				// ModelDirectory; the file name is shown only if the file exists.
				if (extendedAttribute.AttributeType == ExtendedAttributeType.FileAttachment)
				{
					if (!string.IsNullOrEmpty(ModelDirectory))
					{
						value = Path.Combine(this.ModelDirectory, value);
					}
					FileInfo file = new FileInfo(value);
					if (file.Exists)
					{
						this.uteExtendedAttribute.Text = file.Name;
					}
				}
				else if (extendedAttribute.AttributeType != ExtendedAttributeType.Url
					&& extendedAttribute.AttributeType != ExtendedAttributeType.LongText
					&& extendedAttribute.AttributeType != ExtendedAttributeType.Number
					&& extendedAttribute.AttributeType != ExtendedAttributeType.Date
					&& extendedAttribute.AttributeType != ExtendedAttributeType.Text)
				{
					// Types outside the listed ones, such as Document or Image, use the value as a
					// path as given, and only an existing file's name is shown.
					FileInfo file = new FileInfo(value);
					if (file.Exists)
					{
						this.uteExtendedAttribute.Text = file.Name;
					}
				}
				else if (extendedAttribute.AttributeType == ExtendedAttributeType.LongText)
				{			
					// LongText is assigned through Value; Url, Number, Date and Text go to Text
					// unchanged.
					this.uteExtendedAttribute.Value = value;				
				}
				else
				{
					this.uteExtendedAttribute.Text = value;
				}

				// All items are unchecked and then the one with the same Id is checked, so
				// GetExtendedAttributeSelected, which takes the first checked item, returns this
				// attribute.
				foreach (DevComponents.DotNetBar.ButtonItem buttonItem in this.btnExtendedAttribute.SubItems)
				{
					buttonItem.Checked = false;
				}

				foreach (DevComponents.DotNetBar.BaseItem button in this.btnExtendedAttribute.SubItems)
				{
					// Every item added by CreateExtendedAttributeButtons has such a clone in Tag,
					// which the cast relies on.
					ExtendedAttribute<PrireNor.PM.BusinessEntities.BPMN20.ElementType> attributeButton = (ExtendedAttribute<PrireNor.PM.BusinessEntities.BPMN20.ElementType>)button.Tag;
					if (extendedAttribute.Id.CompareTo(attributeButton.Id) == 0)
					{
						((DevComponents.DotNetBar.ButtonItem)button).Checked = true;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Changes the state of the controls.
		/// </summary>
		/// <param name="value">The value.</param>
		private void ChangeControlsState(ActionTypeValue value)
		{
			// The description editor starts disabled and only Message turns it on.
			this.ulDescriptionText.Enabled = false;
			switch (value)
			{
				case ActionTypeValue.Attachments:
					// Setting Checked can raise the matching CheckedChanged handler, which calls
					// this method again with the same value and gives the same result.
					this.ckbContent.Checked = true;
					this.uteExtendedAttribute.Text = string.Empty;
					break;

				case ActionTypeValue.Message:
					this.ckbDescription.Checked = true;
					this.ulDescriptionText.Enabled = true;
					this.uteExtendedAttribute.Text = string.Empty;
					break;

			}
			// For ExtendedAttribute neither switch case runs; these lines alone enable its
			// controls and disable the content ones.
			this.ckbExtendedAttribute.Checked = (value == ActionTypeValue.ExtendedAttribute);
			this.btnExtendedAttribute.Enabled = (value == ActionTypeValue.ExtendedAttribute);
			this.uteExtendedAttribute.Enabled = (value == ActionTypeValue.ExtendedAttribute);
			this.btnOpen.Enabled = (value == ActionTypeValue.Attachments);
			this.uteContent.Enabled = (value == ActionTypeValue.Attachments);
			this.ckbDescription.Checked = (value == ActionTypeValue.Message);

			// Reads the Type property, so the content box's editability follows the last assigned
			// Type.
			if (this.Type == PrireNor.PM.BusinessEntities.ActionType.Text || this.Type == PrireNor.PM.BusinessEntities.ActionType.WebPage)
			{
				this.uteContent.ReadOnly = false;
			}
			else
			{
				this.uteContent.ReadOnly = true;
			}
		}

		/// <summary>
		/// Gets the extended attribute selected.
		/// </summary>
		/// <returns>Extended attribute selected</returns>
		private ExtendedAttribute<PrireNor.PM.BusinessEntities.BPMN20.ElementType> GetExtendedAttributeSelected()
		{
			// Returns the Tag of the first checked drop-down item, or null when no item is checked
			// or the Tag is not an attribute.
			DevComponents.DotNetBar.ButtonItem buttonItemSelected = null;
			foreach (DevComponents.DotNetBar.ButtonItem buttonItem in this.btnExtendedAttribute.SubItems)
			{
				if (buttonItem.Checked)
				{
					buttonItemSelected = buttonItem;
					break;
				}
			}

			if (buttonItemSelected != null)
			{
				return buttonItemSelected.Tag as ExtendedAttribute<PrireNor.PM.BusinessEntities.BPMN20.ElementType>;
			}

			return null;
		}

		/// <summary>
		/// Gets the extended attribute content.
		/// </summary>
		/// <param name="extendedAttributeId">The extended attribute id.</param>
		private string GetExtendedAttributeContent(Guid extendedAttributeId)
		{
			// A null value collection or no entry for the id gives an empty string.
			if (this._extendedAttributesValues != null)
			{
				ExtendedAttributeValue attributeValue = this._extendedAttributesValues[extendedAttributeId];
				if (attributeValue != null)
				{
					return attributeValue.Content;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Gets the extended attribute types.
		/// </summary>
		/// <param name="type">The type.</param>
		private List<ExtendedAttributeType> GetExtendedAttributeTypes(PrireNor.PM.BusinessEntities.ActionType type)
		{
			// Maps an action type to the attribute types it can point to; Action and other types
			// get an empty list, so no attribute matches.
			List<ExtendedAttributeType> types = new List<ExtendedAttributeType>();

			switch (type)
			{
				case PrireNor.PM.BusinessEntities.ActionType.WebPage:
					types.Add(ExtendedAttributeType.Url);
					break;

				case PrireNor.PM.BusinessEntities.ActionType.Attachment:
					types.Add(ExtendedAttributeType.Document);
					types.Add(ExtendedAttributeType.FileAttachment);
					break;

				case PrireNor.PM.BusinessEntities.ActionType.Image:
					types.Add(ExtendedAttributeType.Image);
					break;

				case PrireNor.PM.BusinessEntities.ActionType.Text:
					types.Add(ExtendedAttributeType.LongText);
					types.Add(ExtendedAttributeType.Date);
					types.Add(ExtendedAttributeType.Text);
					types.Add(ExtendedAttributeType.Number);
					break;
			}

			return types;
		}
		#endregion

		#region Events
		/// <summary>
		/// Handles the Click event of the btnOpen control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnOpen_Click(object sender, EventArgs e)
		{
			this.ExecuteAction();
		}

		/// <summary>
		/// Handles the FileOk event of the openFile control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
		private void openFileDialog1_FileOk(object sender, CancelEventArgs e)
		{
			// Runs when the user confirms the dialog; the content box shows the source file name
			// while the dialog keeps the full path, which the Action getter uses.
			if (!string.IsNullOrEmpty(openFile.FileName))
				this.uteContent.Text = this.CreateAttachFile(openFile.FileName);
		}

		/// <summary>
		/// Add extended atribute item on click button
		/// </summary>
		/// <param name="sender">extended attribute sender</param>
		/// <param name="e">extended attribute e</param>
		void ExtendedAttributeItem_Click(object sender, EventArgs e)
		{
			// Picking an item shows its stored value and marks it as the selected attribute.
			DevComponents.DotNetBar.ButtonItem buttonItem = sender as DevComponents.DotNetBar.ButtonItem;
			if (buttonItem != null)
			{
				ExtendedAttribute<PrireNor.PM.BusinessEntities.BPMN20.ElementType> extendedAttribute = buttonItem.Tag as ExtendedAttribute<PrireNor.PM.BusinessEntities.BPMN20.ElementType>;
				if (extendedAttribute != null)
				{
					this.SetExtendedAttributeValueInControls(extendedAttribute);
				}
			}
		}

		/// <summary>
		/// Handles the CheckedChanged event of the ckbContent control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void ckbContent_CheckedChanged(object sender, EventArgs e)
		{
			// Only the radio being checked acts; its uncheck event is ignored.
			if (this.ckbContent.Checked)
			{
				this.ChangeControlsState(ActionTypeValue.Attachments);
			}
		}

		/// <summary>
		/// Handles the CheckedChanged event of the ckbExtendedAttribute control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void ckbExtendedAttribute_CheckedChanged(object sender, EventArgs e)
		{
			if (this.ckbExtendedAttribute.Checked)
			{
				this.ChangeControlsState(ActionTypeValue.ExtendedAttribute);
			}
		}

		/// <summary>
		/// Handles the CheckedChanged event of the ckbDescription control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void ckbDescription_CheckedChanged(object sender, EventArgs e)
		{
			if (this.ckbDescription.Checked)
			{
				this.ChangeControlsState(ActionTypeValue.Message);
			}
		}

		/// <summary>
		/// For file types with text in the box, a mouse capture change opens the picked file
		/// through OS.OpenUrl and then moves focus to the open button.
		/// </summary>
		private void uteContent_MouseCaptureChanged(object sender, EventArgs e)
		{
			if (!string.IsNullOrEmpty(this.uteContent.Text))
			{
				if (this.Type == PrireNor.PM.BusinessEntities.ActionType.Attachment || this.Type == PrireNor.PM.BusinessEntities.ActionType.Image)
				{
					OS.OpenUrl(this.openFile.FileName);
					this.btnOpen.Focus();
				}
			}
		}

		/// <summary>
		/// For file types, opens the stored value of the selected attribute and moves focus to the
		/// open button; with no selected attribute only the focus moves.
		/// </summary>
		private void uteExtendedAttribute_MouseCaptureChanged(object sender, EventArgs e)
		{
			if (!string.IsNullOrEmpty(this.uteExtendedAttribute.Text))
			{
				if (this.Type == PrireNor.PM.BusinessEntities.ActionType.Attachment || this.Type == PrireNor.PM.BusinessEntities.ActionType.Image)
				{
					ExtendedAttribute<PrireNor.PM.BusinessEntities.BPMN20.ElementType> attributeSelected = this.GetExtendedAttributeSelected();
					if (attributeSelected != null)
					{
						OS.OpenUrl(this.GetExtendedAttributeContent(attributeSelected.Id));
					}
					this.btnOpen.Focus();
				}
			}
		}

		/// <summary>
		/// Same as the capture handler, but runs when the editor enters edit mode.
		/// </summary>
		private void uteExtendedAttribute_AfterEnterEditMode(object sender, EventArgs e)
		{
			if (!string.IsNullOrEmpty(this.uteExtendedAttribute.Text))
			{
				if (this.Type == PrireNor.PM.BusinessEntities.ActionType.Attachment || this.Type == PrireNor.PM.BusinessEntities.ActionType.Image)
				{
					ExtendedAttribute<PrireNor.PM.BusinessEntities.BPMN20.ElementType> attributeSelected = this.GetExtendedAttributeSelected();
					if (attributeSelected != null)
					{
						OS.OpenUrl(this.GetExtendedAttributeContent(attributeSelected.Id));
					}
					this.btnOpen.Focus();
				}
			}
		}

		#endregion
	}
}
