/*
 * Shows one editable row per custom property that applies to the current element, and lets the
 * user add, edit, delete, reorder and share those property definitions. Each row is a
 * CustomPropertyControl whose inner editor is chosen from the attribute type; the row is named by
 * the attribute Id string, and lookups, value snapshots and the control cache all rely on that
 * name. Every toolbar action first changes the definitions or orders in the diagram model, then
 * persists them through the persistence manager, then re-reads the list from the model and
 * rebuilds the rows. Typed values survive each rebuild because they are copied into a snapshot
 * beforehand and restored into the new rows. Model, Element and PersistenceManager must be set
 * before the definitions, values or any toolbar action are used.
 */
using System;

using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;

//Controles de infragistics
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

//Entidades de negocio de PrireNor
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.UI.Controls.Property.CustomProperties;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Interfaces;

using DevComponents.DotNetBar;
using Infragistics.Shared;

namespace PrireNor.PM.UI.Controls.CustomProperties
{
    public partial class GenerateCustomProperties : UserControl
    {
        #region Attributes
        /// <summary>
        /// Store the list of properties of the control
        /// </summary>
        private ExtendedAttributeCollection<ElementType> _extendedAttributesDefinition;

        /// <summary>
        /// Contains the element associated to the current ExtendedAttributes collection.
        /// </summary>
        private BaseElement _element = null;

        /// <summary>
        /// Hold in memory the last value of each custom properties control
        /// </summary>
        private Dictionary<string, object> _existingControlValue;

        /// <summary>
        /// Hold in memory the last states of the control.
        /// </summary>
        private Dictionary<string, CustomPropertyControl> _existingControls;

        /// <summary>
        /// Store the id of the control will be change
        /// </summary>
        private string _idControlUporDown;

        /// <summary>
        /// Looked up by the custom artifact's type Id to decide whether the share button stays
        /// visible, and handed on to the share dialog and to table editors.
        /// </summary>
        private CustomArtifactTypeCollection _customArtifactTypeCollection;

        /// <summary>
        /// Holds the attribute definitions, the per-element-type attribute orders and the stored
        /// values. Every action in this control edits this object and then persists it, so it must
        /// be set before any toolbar button or refresh method runs.
        /// </summary>
        private DiagramModel _model;
        /// <summary>
        /// Only passed on to attachment and table editors when their rows are configured.
        /// </summary>
        private PrireNor.PM.BusinessEntities.BPMN20.Collaboration _diagram;
        /// <summary>
        /// Receives every definition, removal and order change. Persistence always happens after
        /// the model object has been changed in memory.
        /// </summary>
        private IPersistenceManager<DiagramModel, ElementType> _persistenceManager;

        /// <summary>
        /// Determines if the control is in Read only or not
        /// </summary>
        private bool _isReadOnly = false;

        /// <summary>
        /// Determines if the toolbar buttons of the properties are enabled
        /// </summary>
        private bool _isEnabledButtons = true;
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public GenerateCustomProperties()
        {
            // Must run before the styles are set, because it creates the panels and the flow
            // layout manager that the rest of the class uses.
            this.InitializeComponent();

            // Avoid resizing and invalidating unnecesary stuff
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            // Painting everything in the paint message into a back buffer, together with
            // ResizeRedraw, keeps the rows from flickering while they are cleared and rebuilt or
            // resized.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.DoubleBuffered = true;
        }
        #endregion
        #region Events
        /// <summary>
        /// Handles the click on the "Add" link label.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void linkLabelAddField_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The dialog is disposed on leaving the block, whether or not the user confirms.
            using (ControlDialog dialog = new ControlDialog())
            {
                dialog.Text = PrireNor.PM.Resources.UI.Controls.CaptionStrings.ListTemplateFields_AddTemplateField;
                dialog.MaximizeBox = false;
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.AutoScroll = true;
                // A new, emptied editor starts the new definition, so nothing is carried over from
                // an earlier edit.
                CustomPropertyEditor CustEditor = new CustomPropertyEditor();
                CustEditor.AutoScroll = true;
                CustEditor.CleanFields();

                dialog.Control = CustEditor;

                // Nothing changes in the model or on screen unless the dialog is closed with OK.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    var customProperty = CustEditor.Value;
                    // The export-as-table flag is read from the editor separately and set on the
                    // attribute before it reaches the model.
                    customProperty.ExportAsTable = CustEditor.ExportTable;

                    // The definition has to be in the model and in this element type's order
                    // before CreateNewExtendedAttribute links the element type and rebuilds the
                    // rows from the model.
                    ChangeAttributeInModel(customProperty);
                    CreateNewExtendedAttribute(customProperty);

                    //Persist the new attribute
                    _persistenceManager.PersistExtendedAttribute(_model, customProperty);

                    // The order to persist belongs to the element's own type: a custom artifact is
                    // keyed by its CustomArtifactTypeId, any other element by its ElementType. It
                    // is read from the new attribute's element types, which
                    // CreateNewExtendedAttribute has just linked.
                    ExtendedAttributeOrder<ElementType> order = null;
                    if (_element.ElementType == ElementType.CustomArtifact)
                    {
                        order = customProperty.ElementTypes[((CustomArtifact)_element).CustomArtifactTypeId].AttributesOrder;
                    }
                    else
                    {
                        order = customProperty.ElementTypes[_element.ElementType].AttributesOrder;
                    }

                    _persistenceManager.PersistExtendedAttributeOrder(_model, order);
                }
            }
        }

        /// <summary>
        /// Handle the delete button of the control
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void DeleteAttribute_Click(object sender, EventArgs e)
        {
            // Asks for confirmation first; only a Yes answer removes anything.
            FrmMessageBox frm = new FrmMessageBox(this, PrireNor.PM.Resources.UI.Controls.Messages.GenerateCustomProperties_DeleteProperty, PrireNor.PM.Resources.UI.Controls.CaptionStrings.GenerateCustomProperties_DeleteProperty, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

            if (frm.ShowDialog() == DialogResult.Yes)
            {
                // The sender's Name is the attribute Id string given to rows in
                // GetAttributeControl, so it finds the row; if no row is found the click does
                // nothing.
                CustomPropertyControl control = GetControl(((Control)sender).Name);
                if (control == null)
                {
                    return;
                }
                
                // The Tag holds a clone of the definition. If it is not an extended attribute,
                // nothing is deleted.
                ExtendedAttribute<ElementType> attribute = control.Tag as ExtendedAttribute<ElementType>;
                if (attribute != null)
                {
                    DeleteExtendedAttribute(attribute);
                }
            }
        }

        /// <summary>
        /// Handle the move up button control
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void MoveAttributeUp_Click(object sender, EventArgs e)
        {
            {
                // A snapshot is taken only when none exists yet; it is taken again just before the
                // rows are rebuilt, so values typed since then are kept too.
                if (this._existingControlValue == null || this._existingControlValue.Count == 0)
                {
                    this._existingControlValue = this.GetExistingControlValues();
                }

                CustomPropertyControl control = this.GetControl(((Control)sender).Name);
                if (control == null)
                {
                    return;
                }

                // Picks the order list of the element's type: the custom artifact type for custom
                // artifacts, the element type otherwise. This list is what gets rewritten and
                // persisted.
                ExtendedAttributeOrder<ElementType> order = null;
                if (_element.ElementType == ElementType.CustomArtifact)
                {
                    order = _model.ExtendedAttributes.ElementTypes[((CustomArtifact)_element).CustomArtifactTypeId].AttributesOrder;
                }
                else
                {
                    order = _model.ExtendedAttributes.ElementTypes[_element.ElementType].AttributesOrder;
                }

                ExtendedAttribute<ElementType> attribute = control.Tag as ExtendedAttribute<ElementType>;
                // The Tag is only a clone, so the model's own definition is fetched by Id; that
                // instance is what goes into the reordered list.
                attribute = _model.ExtendedAttributes.Definitions[attribute.Id];
                if (attribute != null)
                {
                    // Remembered so VisibleButtons can show the toolbar again on the moved row
                    // after the rebuild, letting the user click repeatedly.
                    _idControlUporDown = attribute.Id.ToString();
                    int index = _extendedAttributesDefinition.IndexOf(attribute.Id);
                  
                    // The first row cannot move up. Example: in [A, B, C], moving C (index 2)
                    // removes it and inserts it at index 1, giving [A, C, B].
                    if (index > 0)
                    {
                        _extendedAttributesDefinition.Remove(attribute.Id);
                        _extendedAttributesDefinition.Insert(index - 1, attribute);
                        // The order list is replaced as a whole with the reordered local list,
                        // instead of moving a single entry in it.
                        order.ExtendedAttributes.Clear();
                        order.ExtendedAttributes.AddRange(_extendedAttributesDefinition);
                        // Re-read from the model so the local list follows the order that was just
                        // written into it.
                        _extendedAttributesDefinition = ExtendedAttributeUtil.GetExtendedAttributes(_model.ExtendedAttributes, _element);
                        // Snapshot of the current values, taken just before the rebuild, so
                        // SetControlValue can put them back into the rebuilt rows.
                        this._existingControlValue = this.GetExistingControlValues();
                        _persistenceManager.PersistExtendedAttributeOrder(_model, order);
                        this.GenerateAttributes(_extendedAttributesDefinition);
                    }
                }
            }
        }

        /// <summary>
        /// Handle the move down button control
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void MoveAttributeDown_Click(object sender, EventArgs e)
        {
            {
                if (this._existingControlValue == null || this._existingControlValue.Count == 0)
                {
                    this._existingControlValue = this.GetExistingControlValues();
                }

                CustomPropertyControl control = this.GetControl(((Control)sender).Name);
                if (control == null)
                {
                    return;
                }

                ExtendedAttributeOrder<ElementType> order = null;
                if (_element.ElementType == ElementType.CustomArtifact)
                {
                    order = _model.ExtendedAttributes.ElementTypes[((CustomArtifact)_element).CustomArtifactTypeId].AttributesOrder;
                }
                else
                {
                    order = _model.ExtendedAttributes.ElementTypes[_element.ElementType].AttributesOrder;
                }

                ExtendedAttribute<ElementType> attribute = control.Tag as ExtendedAttribute<ElementType>;
                attribute = _model.ExtendedAttributes.Definitions[attribute.Id];
                if (attribute != null)
                {
                    _idControlUporDown = attribute.Id.ToString();
                    int index = _extendedAttributesDefinition.IndexOf(attribute.Id);

                    // The last row cannot move down; the bound is the count freshly read from the
                    // model. Example: in [A, B, C] moving A gives [B, A, C], while C at index 2
                    // fails 2 < 3 - 1 and stays put.
                    if (index != -1 && index < ExtendedAttributeUtil.GetExtendedAttributes(_model.ExtendedAttributes, _element).Count - 1)
                    {
                        _extendedAttributesDefinition.Remove(attribute.Id);
                        _extendedAttributesDefinition.Insert(index + 1, attribute);
                        order.ExtendedAttributes.Clear();
                        order.ExtendedAttributes.AddRange(_extendedAttributesDefinition);
                        _extendedAttributesDefinition = ExtendedAttributeUtil.GetExtendedAttributes(_model.ExtendedAttributes, _element);
                        this._existingControlValue = this.GetExistingControlValues();
                        _persistenceManager.PersistExtendedAttributeOrder(_model, order);
                        this.GenerateAttributes(_extendedAttributesDefinition);
                    }
                }
            }
        }

        /// <summary>
        /// Opens a dialog to edit the custom attribute.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void EditAttribute_Click(object sender, EventArgs e)
        {
            // The row is found through the sender's Name, which is the attribute Id; a click that
            // matches no row is ignored.
            CustomPropertyControl control = GetControl(((Control)sender).Name);

            if (control == null)
            {
                return;
            }

            ExtendedAttribute<ElementType> attribute = (ExtendedAttribute<ElementType>)control.Tag;
            // Position of the row's definition in the local list; GetIndex returns 0 when the Id
            // is not found.
            int index = GetIndex(attribute);

            using (ControlDialog dialog = new ControlDialog())
            {
                dialog.Text = PrireNor.PM.Resources.UI.Controls.CaptionStrings.ListTemplateFields_EditTemplateField;
                dialog.MaximizeBox = false;
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.AutoScroll = true;

                CustomPropertyEditor customPropEditor = new CustomPropertyEditor();
                customPropEditor.CleanFields();
                // The editor works on a clone, so cancelling the dialog leaves the stored
                // definition unchanged.
                customPropEditor.Value = (ExtendedAttribute<ElementType>)_extendedAttributesDefinition[index].Clone();

                dialog.Control = customPropEditor;

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    var property = customPropEditor.Value;
                    property.ExportAsTable = customPropEditor.ExportTable;

                    // The row is refreshed first: ModifyExtendedAttribute compares against the
                    // previous definition kept in the row's Tag. ChangeAttributeInModel then
                    // copies the edit into the model's definition, and only after that is it
                    // persisted.
                    UpdateExtendedAttribute(property);

                    ChangeAttributeInModel(property);

                    _persistenceManager.PersistExtendedAttribute(_model, property);
                }
            }
        }

        /// <summary>
        /// Opens a dialog to share the custom attribute.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void ShareAttribute_Click(object sender, EventArgs e)
        {
            // Try to find the control in the dictionary
            CustomPropertyControl control = GetControl(((Control)sender).Name);

            if (control == null)
            {
                return;
            }

            // Find the attribute in the Tag
            ExtendedAttribute<ElementType> attribute = (ExtendedAttribute<ElementType>)control.Tag;

            // The model's own instance is fetched by Id, because the Tag is a clone and sharing
            // must change the definition that gets persisted.
            attribute = _model.ExtendedAttributes.Definitions[attribute.Id];

            if (attribute != null)
            {
                // Open a dialog to let the user share the attribute.
                if (ShareElements(attribute))
                {
                    // Persisted only when the share dialog was confirmed; a cancelled dialog
                    // leaves the attribute and the orders unchanged.
                    _persistenceManager.PersistExtendedAttribute(_model, attribute);
                    // Each element type the attribute is now shared with gets the attribute
                    // appended to its order if it is not there yet, and only those orders are
                    // persisted again.
                    foreach (var elementType in attribute.ElementTypes)
                    {
                        if (!elementType.AttributesOrder.ExtendedAttributes.Contains(attribute.Id))
                        {
                            elementType.AttributesOrder.ExtendedAttributes.Add(attribute);
                            _persistenceManager.PersistExtendedAttributeOrder(_model, elementType.AttributesOrder);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set the ZoomButton visible if it selected.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void Control_GotFocus(object sender, EventArgs e)
        {
            // Every row is visited, so at most one row, the one that got focus, shows its zoom
            // button.
            Control.ControlCollection controls = this.panelExControls.Controls;

            foreach (CustomPropertyControl control in controls)
            {
                // True only for the sender; every other row hides its zoom button.
                control.IsZoomButtonVisible = control == sender;
            }
        }

        /// <summary>
        /// Hides the toolbar buttons of all the properties.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void Control_ToolbarButtonsVisibleChanged(object sender, EventArgs e)
        {
            // When any row changes its toolbar visibility, all toolbars are hidden.
            this.HideAllButtons();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the diagram of the element to the generator
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PrireNor.PM.BusinessEntities.BPMN20.Collaboration Diagram
        {
            // Write-only; the value is only passed on to attachment and table editors when rows
            // are configured.
            set { this._diagram = value; }
        }

        /// <summary>
        /// Sets the element to display its extended attributes.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BaseElement Element
        {
            get { return _element; }
            // Setting the element does not rebuild anything; the rows change only when the
            // definitions are set or an action regenerates them.
            set { _element = value; }
        }

        /// <summary>
        /// Store the list of properties of the control
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ExtendedAttributeCollection<ElementType> ExtendedAttributeDefinitions
        {
            get
            {
                return this._extendedAttributesDefinition;
            }

            set
            {
                // Setting the list immediately replaces every row; a null value clears the panel
                // and builds nothing, because GenerateAttributes ignores null.
                _extendedAttributesDefinition = value;
                this.panelExControls.Controls.Clear();
                this.GenerateAttributes(value);
            }
        }

        /// <summary>
        /// Gets a collection of the control's customs fields.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ExtendedAttributeValueCollection ExtendedAttributeValues
        {
            get
            {
                // Builds a new collection from what is on screen on each read: one value per
                // definition whose row exists, converted according to the row's editor type.
                var result = new ExtendedAttributeValueCollection();
                if (this._extendedAttributesDefinition != null)
                {
                    foreach (var attribute in _extendedAttributesDefinition)
                    {
                        CustomPropertyControl control = this.GetControl(attribute.Id.ToString());

                        if (control != null)
                        {
                            var attributeValue = new ExtendedAttributeValue();
                            // Plain text, date and number editors all give their Text as the
                            // stored content.
                            if (control.Control is TextAreaEditor || control.Control is DateProperty 
                                || control.Control is NumberProperty)
                            {
                                attributeValue.Content = control.Control.Text;
                            }
                            else if (control.Control is AttachmentProperty)
                            {
                                // The attachment editor builds the whole value object itself,
                                // which replaces the empty one; its attribute Id is still set
                                // below.
                                attributeValue = ((AttachmentProperty)control.Control).GetValue();
                            }
                            else if (control.Control is UltraComboEditor)
                            {
                                var comboBox = (UltraComboEditor)control.Control;
                                // A combo box with nothing selected leaves Content null, so the
                                // check below leaves that attribute out.
                                if (comboBox.SelectedItem != null)
                                {
                                    attributeValue.Content = comboBox.SelectedItem.ToString();
                                }
                            }
                            else if (control.Control is OptionProperties)
                            {
                                // Checkbox and radio editors give their checked items as one
                                // string.
                                attributeValue.Content = ((OptionProperties)control.Control).CheckedItems;
                            }
                            else if (control.Control is FormattedTextAreaEditor)
                            {
                                attributeValue.Content = ((FormattedTextAreaEditor)control.Control).Value.ToString();
                            }
                            else if (control.Control is TableProperty)
                            {
                                // A table stores its rows in TableValues; Content holds the
                                // attribute type name, which also keeps it from being dropped by
                                // the emptiness check below.
                                attributeValue.Content = attribute.AttributeType.ToString();
                                attributeValue.TableValues = new List<TableRowValues>(((TableProperty)control.Control).Values);
                            }
                            else if (control.Control is LongTextEditor)
                            {
                                var longTextEditor = control.Control as LongTextEditor;
                                if (longTextEditor != null)
                                {
                                    // Rich text is converted to HTML and only the body content is
                                    // kept; an editor without RTF gives null content and is
                                    // therefore left out.
                                    if (longTextEditor.Rtf != null)
                                    {
                                        string formatedContent = XHTMLUtil.ConvertToHtml(longTextEditor.Rtf);
                                        attributeValue.Content = XHTMLUtil.ExtractBodyTagContent(formatedContent);
                                    }
                                    else
                                        attributeValue.Content = null;
                                }
                            }
                            // Set after the branches so it also applies to the value object
                            // returned by the attachment editor.
                            attributeValue.ExtendedAttributeId = attribute.Id;
                            if (!string.IsNullOrEmpty(attributeValue.Content) && attributeValue.Content.CompareTo("http://") != 0)
                            {
                                result.Add(attributeValue);
                            }
                        }
                    }
                }

                return result;
            }
            set
            {
                // A null assignment is ignored and leaves the current values as they are.
                if (value != null)
                    SetAttributesValues(value);

            }
        }

        /// <summary>
        /// Gets or sets the _customArtifactTypeCollection
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CustomArtifactTypeCollection CustomArtifactTypeCollection
        {
            // Write-only; must be set before rows for custom artifacts are built, because
            // GetAttributeControl indexes into it.
            set { this._customArtifactTypeCollection = value; }
        }

        /// <summary>
        /// Sets whether the toolbar buttons of the properties are enabled.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsEnabledButtons { set { this._isEnabledButtons = value; } }

        /// <summary>
        /// Sets or gets whether the control is read only.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsReadOnly
        {
            get { return this._isReadOnly; }
            set
            {
                this._isReadOnly = value;
                // Applies the new state at once to the add link and to every existing row.
                UpdateIsReadOnlyProperty();
            }
        }

        /// <summary>
        /// Sets the visibility of the Add link.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsVisibleAddLink
        {
            // The getter reports the link label's visibility, while the setter shows or hides the
            // panel that contains it.
            get { return this.linkLabelAddField.Visible; }
            set
            {
                this.pnlLink.Visible = value;
                // Hiding the link lets the property panel fill the space; showing it again does
                // not undock the panel.
                this.UpdateControlPanels();
            }
        }

        /// <summary>
        /// Sets or gets the diagram's intance.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DiagramModel Model
        {
            get { return _model; }
            set { _model = value; }
        }

        /// <summary>
        /// Gets or sets the persistence manager.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IPersistenceManager<DiagramModel, ElementType> PersistenceManager
        {
            get { return _persistenceManager; }
            set { _persistenceManager = value; }
        }
        #endregion

        #region Methods

        #region public
        /// <summary>
        /// Cleans the content of the control.
        /// </summary>
        public void CleanContent()
        {
            // Only CustomPropertyControl rows are cleared; their definitions stay as they are.
            foreach (Control control in panelExControls.Controls)
            {
                if (control is CustomPropertyControl)
                {
                    this.CleanValue((CustomPropertyControl)control);
                }
            }
        }

        /// <summary>
        /// Handles the deleting of an extended attribute controls
        /// </summary>
        /// <param name="attribute">Attribute to be deleted.</param>
        public void RemoveExtendedAttribute(ExtendedAttribute<ElementType> attribute)
        {
            // Ends early when there is no element or when the attribute is not bound to the
            // element's type; a custom artifact is matched by its CustomArtifactTypeId, any other
            // element by its ElementType.
            CustomArtifact art = this._element as CustomArtifact;
            if (this._element == null
                || (art != null
                    && attribute.ElementTypes[art.CustomArtifactTypeId] == null)
                || (art == null
                    && attribute.ElementTypes[this._element.ElementType] == null))
            {
                return;
            }

            // Re-read from the model, which the caller has already changed, so the check below
            // sees the current state.
            this._extendedAttributesDefinition = PrireNor.PM.BusinessEntities.Util.ExtendedAttributeUtil.GetExtendedAttributes(this._model.ExtendedAttributes, this._element);

            // The row is removed only if the model no longer lists the attribute for this element;
            // otherwise nothing changes on screen.
            if (!this._extendedAttributesDefinition.Contains(attribute.Id))
            {
                this.RemoveControl(attribute.Id);
                this.UpdateIsReadOnlyProperty();
            }
        }

		/// <summary>
		/// Handles the updating of an extended attribute controls
		/// </summary>
		/// <param name="newAttribute">Attribute to be updated.</param>
		public void UpdateExtendedAttribute(ExtendedAttribute<ElementType> newAttribute)
		{
            // Same guard as RemoveExtendedAttribute: ends early unless the changed attribute
            // applies to the current element's type.
            CustomArtifact art = this._element as CustomArtifact;
            if (this._element == null 
                || (art != null
                    && newAttribute.ElementTypes[art.CustomArtifactTypeId] == null)
                || (art == null
                    && newAttribute.ElementTypes[this._element.ElementType] == null))
            {
                return;
            }

            this._extendedAttributesDefinition = PrireNor.PM.BusinessEntities.Util.ExtendedAttributeUtil.GetExtendedAttributes(this._model.ExtendedAttributes, this._element);

			// An attribute still listed is modified in place and every row is rebuilt; one no
			// longer listed just loses its row.
			if (_extendedAttributesDefinition.Contains(newAttribute.Id))
			{
				// Changes atribute and control properties
				this.ModifyExtendedAttribute(newAttribute);
				this.GenerateAttributes(_extendedAttributesDefinition);
			}
			else
			{
				this.RemoveControl(newAttribute.Id);
			}

            // Rows rebuilt or removed above get the current read-only and button state again.
            UpdateIsReadOnlyProperty();
		}

        /// <summary>
        /// Refreshes the controls after changing the order of the custom properties.
        /// </summary>
        /// <param name="order">Extended attribute order.</param>
        public void ChangeExtendedAttributesOrder(ExtendedAttributeOrder<ElementType> order)
        {
            //Refreshes the extended attributes collection
            this._extendedAttributesDefinition = PrireNor.PM.BusinessEntities.Util.ExtendedAttributeUtil.GetExtendedAttributes(this._model.ExtendedAttributes, this._element);

            // Non-null only for custom artifacts, and used below to tell orders of custom artifact
            // types apart from plain element types.
            Guid? elementCustomArtifactType = null;
            if (this._element.ElementType == ElementType.CustomArtifact)
            {
                elementCustomArtifactType = ((CustomArtifact)this._element).CustomArtifactTypeId;
            }

            // Orders of other element types do not concern this control and are ignored.
            if (order.ElementType.ElementType == this._element.ElementType)
            {
                // For an element that is not a custom artifact, an order that carries a custom
                // artifact type Id is ignored. This check only applies when the element is not a
                // custom artifact.
                if (elementCustomArtifactType == null
                    && order.ElementType.CustomArtifactTypeId!=elementCustomArtifactType)
                    return;

                // Snapshot of the values before the rebuild, so rows that only moved keep what the
                // user typed.
                this._existingControlValue = this.GetExistingControlValues();
                this.GenerateAttributes(this._extendedAttributesDefinition);
                UpdateIsReadOnlyProperty();
            }
        }
        #endregion
        #region Protected
        /// <summary>
        /// Paints the control and resizes the child components
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Resizes the child components
            this.ultraFlowLayoutManager1.SuspendLayout();
            // The flow layout and the control are suspended, so resizing every row causes a single
            // relayout.
            this.SuspendLayout();

            base.OnSizeChanged(e);
            foreach (Control control in this.panelExControls.Controls)
            {
                control.SuspendLayout();
                // Each row is stretched to the panel width, less the scrollbar when one is
                // visible.
                this.SetCustomPropertyControlWidth(control);
                control.ResumeLayout();
            }

            this.ResumeLayout();
            this.ultraFlowLayoutManager1.ResumeLayout();
        }

        /// <summary>
        /// Opens the control to share the custom attributes.
        /// </summary>
        /// <param name="property">Attribute to be shared.</param>
        protected virtual bool ShareElements(ExtendedAttribute<ElementType> property)
        {
            // The dialog is disposed on return, whichever button closed it.
            using (ControlDialog dialog = new ControlDialog())
            {
                dialog.Text = PrireNor.PM.Resources.UI.Controls.CaptionStrings.GenerateCustomProperties_ShareProperty;
                dialog.MaximizeBox = false;
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;

                var shareCustomProperty = new ShareCustomProperty();
                shareCustomProperty.Model = _model;
                shareCustomProperty.CustomArtifactTypeCollection = this._customArtifactTypeCollection;
                // The dialog edits a new collection built from the attribute's element types, so
                // cancelling leaves the attribute itself unchanged.
                shareCustomProperty.ElementTypes = new AttributeElementCollection<ElementType>(property.ElementTypes);
                shareCustomProperty.ExtendedAttribute = property;
                // The current element's type is offered as the default target.
                shareCustomProperty.DefaultElementType = this._element.ElementType;
                dialog.Control = shareCustomProperty;

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // On OK the attribute's element types are replaced wholesale with the dialog's
                    // selection; the caller then persists and fixes the orders.
                    property.ElementTypes.Clear();
                    property.ElementTypes.AddRange(shareCustomProperty.ElementTypes);
                    return true;
                }
            }
            // Cancel returns false without changing the attribute.
            return false;
        }
        #endregion
        #region Private

        #region Create, Update and Delete controls
        /// <summary>
        /// Creates a new control associated with an extended attribute
        /// </summary>
        /// <param name="newAttribute">Extended attribute to create a control for.</param>
        private void CreateNewExtendedAttribute(ExtendedAttribute<ElementType> newAttribute)
        {
            // Binds the new attribute to the current element's type and to that type's order
            // before anything is read back from the model.
            this.ChangeAttributeElementType(newAttribute);
            this._extendedAttributesDefinition = PrireNor.PM.BusinessEntities.Util.ExtendedAttributeUtil.GetExtendedAttributes(this._model.ExtendedAttributes, this._element);
            // Snapshot of the current values, so existing rows keep their content when the new row
            // is added during the rebuild.
            this._existingControlValue = this.GetExistingControlValues();
            this.GenerateAttributes(_extendedAttributesDefinition);
        }

        /// <summary>
        /// Handles the deleting of an extended attribute controls
        /// </summary>
        /// <param name="attribute"></param>
        private void DeleteExtendedAttribute(ExtendedAttribute<ElementType> attribute)
        {
            // The model's own definition is used, since the given attribute may be a clone taken
            // from a row's Tag.
            if (attribute != null)
            {
                attribute = _model.ExtendedAttributes.Definitions[attribute.Id];

                AttributeElementTypeItem<ElementType> item = null;
                if (attribute != null)
                {
                    // The element-type entry to unlink is chosen by custom artifact type for
                    // custom artifacts, by element type otherwise; CustomArtifactTypeId must have
                    // a value in the first case.
                    if (_element.ElementType == ElementType.CustomArtifact)
                    {
                        Guid? customArtifactType = ((CustomArtifact)_element).CustomArtifactTypeId;

                        item = attribute.ElementTypes.GetItem(customArtifactType.Value);
                    }
                    else
                    {
                        item = attribute.ElementTypes.GetItem(_element.ElementType);
                    }

                    if (item != null)
                    {
                        // Removes the attribute from the order.
                        item.AttributesOrder.ExtendedAttributes.Remove(attribute.Id);

                        // Removes the element type from extendedattribute and vice-versa.
                        attribute.ElementTypes.Remove(item);
                        attribute.ElementTypes.Remove(item);

                        // The local list drops it as well, so later reads of the definitions no
                        // longer include it.
                        _extendedAttributesDefinition.Remove(attribute.Id);

                        // Removes the whole extended attribute if no more elements are using it.
                        if (attribute.ElementTypes.Count == 0)
                        {
                            _persistenceManager.RemoveExtendedAttribute(_model, attribute.Id);
                        }
                        else
                        {
                            _persistenceManager.PersistExtendedAttribute(_model, attribute);
                        }

                        // The order that lost the attribute is saved in either case.
                        _persistenceManager.PersistExtendedAttributeOrder(_model, item.AttributesOrder);
                    }

                    // Refreshes window
                    this.RemoveControl(attribute.Id);
                }
            }
        }

        /// <summary>
        /// Search and remove the custom property of the collection
        /// </summary>
        /// <param name="ExtendedAttributeId">Id of the control to be removed.</param>
        private void RemoveControl(System.Guid ExtendedAttributeId)
        {
            // A missing row is not an error; nothing is removed in that case.
            CustomPropertyControl control = GetControl(ExtendedAttributeId.ToString());
            if (control == null)
            {
                return;
            }
            this.panelExControls.Controls.Remove(control);
        }

        /// <summary>
        /// Method to see if a string is a guid.
        /// </summary>
        /// <param name="value">Cadena of caracters to be verified.</param>
        /// <returns>True if is a guide, otherwise false.</returns>
        private bool IsGuid(string value)
        {
            // Null is treated as not a Guid, so the regex is never run on it.
            if (value == null) { return false; }
            // Matches the 8-4-4-4-12 hexadecimal form, case-insensitively, which is the default
            // text form of a Guid. Rows are named that way, so this check picks out property rows
            // by name.
            System.Text.RegularExpressions.Regex isGuid =
            new System.Text.RegularExpressions.Regex(@"^[0-9A-F]{8}\-[0-9A-F]{4}\-[0-9A-F]{4}\-[0-9A-F]{4}\-[0-9A-F]{12}$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return isGuid.IsMatch(value);
        }
        #endregion

        #region Get and set the value of the control
        /// <summary>
        /// Sets the value to the custom controls
        /// </summary>
        /// <param name="value">List with the attributes value</param>
        private void SetAttributesValues(List<ExtendedAttributeValue> value)
        {
            // Without definitions there are no rows, so nothing is set.
            if (this._extendedAttributesDefinition != null)
            {
                // Each incoming value is matched against the definitions by attribute Id; values
                // with no matching definition are skipped.
                foreach (var attribute in value)
                {
                    foreach (var property in _extendedAttributesDefinition)
                    {
                        if (property.Id == attribute.ExtendedAttributeId)
                        {
                            CustomPropertyControl control = GetControl(property.Id.ToString());
                            // A missing row leaves the whole method, so the values after it in the
                            // list are not applied.
                            if (control == null)
                            {
                                return;
                            }

                            //Choose the method for load depending from control and DataType value
                            if (control.Control is TextAreaEditor || control.Control is DateProperty || control.Control is NumberProperty)
                            {
                                // Text, date and number editors take the content through their
                                // Text property.
                                control.Control.Text = attribute.Content;
                            }
                            else if (control.Control is AttachmentProperty)
                            {
                                // Only a value of the attachment type can be loaded; any other
                                // value is ignored for attachment rows.
                                if (attribute is AttachmentAttributeValue)
                                {
                                    ((AttachmentProperty)control.Control).SetValue((AttachmentAttributeValue)attribute);
                                }
                            }
                            else if (control.Control is UltraComboEditor)
                            {
                                // Selects the item whose display text equals the stored content.
                                // If several match, the last one stays selected; if none matches,
                                // the selection is left unchanged.
                                foreach (ValueListItem element in ((UltraComboEditor)control.Control).Items)
                                {
                                    if (element.DisplayText == attribute.Content)
                                    {
                                        ((UltraComboEditor)control.Control).SelectedItem = element;
                                    }
                                }
                            }
                            else if (control.Control is OptionProperties)
                            {
                                ((OptionProperties)control.Control).CheckedItems = attribute.Content;
                            }
                            else if (control.Control is FormattedTextAreaEditor)
                            {
                                ((FormattedTextAreaEditor)control.Control).Value = attribute.Content;
                            }
                            else if (control.Control is TableProperty)
                            {
                                ((TableProperty)control.Control).Values = attribute.TableValues;
                            }
                            else if (control.Control is LongTextEditor)
                            {
                                var longTextEditor = control.Control as LongTextEditor;
                                if (longTextEditor != null)
                                {
                                    // Stored XHTML is reduced to supported HTML and converted to
                                    // RTF; any other content is shown as plain text.
                                    if (XHTMLUtil.IsXHTML(attribute.Content))
                                    {
                                        longTextEditor.Rtf = XHTMLUtil.ConvertToRtf(XHTMLUtil.RemoveNotSupportedHtml(attribute.Content));
                                    }
                                    else
                                    {
                                        longTextEditor.Text = attribute.Content;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the existing values for all controls
        /// </summary>
        /// <returns>Dictionary with the existing control's value</returns>
        private Dictionary<string, object> GetExistingControlValues()
        {
            // Keyed by row name, which is the attribute Id string; values have the types
            // SetControlValue expects back.
            var existingValues = new Dictionary<string, object>();

            if (this.panelExControls.Controls != null && this.panelExControls.Controls.Count > 0)
            {
                foreach (CustomPropertyControl control in this.panelExControls.Controls)
                {
                    // Only rows named with a Guid are captured, so the snapshot keys match the
                    // attribute Ids.
                    if (IsGuid(control.Name))
                    {
                        // Guards the Add calls below against a duplicate row name.
                        if (existingValues.ContainsKey(control.Name))
                        {
                            existingValues.Remove(control.Name);
                        }

                        // Text, number and date editors are stored as strings.
                        if (control.Control is TextAreaEditor || control.Control is NumberProperty)
                        {
                            existingValues.Add(control.Name, control.Control.Text);
                        }
                        else if (control.Control is AttachmentProperty)
                        {
                            existingValues.Add(control.Name, ((AttachmentProperty)control.Control).GetValue());
                        }
                        else if (control.Control is DateProperty)
                        {
                            existingValues.Add(control.Name, control.Control.Text);
                        }
                        else if (control.Control is UltraComboEditor)
                        {
                            var comboBox = (UltraComboEditor)control.Control;
                            // A combo box with nothing selected is not captured, so it is not
                            // restored after the rebuild.
                            if (comboBox.SelectedItem != null)
                            {
                                existingValues.Add(control.Name, comboBox.SelectedItem.ToString());
                            }
                        }
                        else if (control.Control is OptionProperties)
                        {
                            existingValues.Add(control.Name, ((OptionProperties)control.Control).CheckedItems);
                        }
                        else if (control.Control is FormattedTextAreaEditor)
                        {
                            existingValues.Add(control.Name, ((FormattedTextAreaEditor)control.Control).Value);
                        }
                        else if (control.Control is TableProperty)
                        {
                            // The table rows are copied into a new list, so clearing the table
                            // control does not empty the snapshot. The rows themselves are not
                            // copied.
                            var list = new List<TableRowValues>(((TableProperty)control.Control).Values);
                            existingValues.Add(control.Name, list);
                        }
                        else if (control.Control is LongTextEditor)
                        {
                            var longTextEditor = control.Control as LongTextEditor;
                            if (longTextEditor != null)
                            {
                                // The raw RTF is stored, or only its body content when it reads as
                                // XHTML; SetControlValue converts XHTML back to RTF.
                                existingValues.Add(control.Name, XHTMLUtil.IsXHTML(longTextEditor.Rtf) ? XHTMLUtil.ExtractBodyTagContent(longTextEditor.Rtf) : longTextEditor.Rtf);
                            }
                        }
                    }
                }
            }

            return existingValues;
        }
        #endregion

        /// <summary>
        /// Updates the position and visibility of the controls and panels.
        /// </summary>
        private void UpdateControlPanels()
        {
            // Fill docking is applied only while the link panel is hidden; it is not reverted
            // here.
            if (!this.pnlLink.Visible)
            {
                this.panelExControls.Dock = DockStyle.Fill;
            }
        }

        /// <summary>
        /// Sets the value of the control depending on its type.
        /// </summary>
        /// <param name="field">Extended attribute containing the data</param>
        /// <param name="control">Custom property control to be updated.</param>
        private void SetControlValue(ExtendedAttribute<ElementType> field, CustomPropertyControl control)
        {
            // Restores a value only when a snapshot exists and contains this attribute's Id;
            // otherwise the freshly configured editor keeps its defaults.
            if (this._existingControlValue != null)
            {
                if (this._existingControlValue.ContainsKey(field.Id.ToString()))
                {
                    // Equivalent to indexing by key; ContainsKey above guarantees a match.
                    var value = this.GetControlValue(this._existingControlValue, field.Id.ToString());
                    if (control.Control is TextAreaEditor || control.Control is DateProperty || control.Control is NumberProperty)
                    {
                        // A value of the wrong type, for example a table row list after the
                        // attribute became text, is dropped from the snapshot, so it is not
                        // reapplied on later rebuilds.
                        if (value is string)
                        {
                            control.Control.Text = (string)value;
                        }
                        else
                        {
                            this._existingControlValue.Remove(field.Id.ToString());
                        }
                    }
                    else if (control.Control is AttachmentProperty)
                    {
                        if (value is AttachmentAttributeValue)
                        {
                            ((AttachmentProperty)control.Control).SetValue((AttachmentAttributeValue)value);
                        }
                        else
                        {
                            this._existingControlValue.Remove(field.Id.ToString());
                        }
                    }
                    else if (control.Control is UltraComboEditor)
                    {
                        if (value is string)
                        {
                            foreach (ValueListItem element in ((UltraComboEditor)control.Control).Items)
                            {
                                // Selects the item whose display text equals the saved string; the
                                // last match wins when several are equal.
                                if (element.DisplayText == (string)value)
                                {
                                    ((UltraComboEditor)control.Control).SelectedItem = element;
                                }
                            }
                        }
                        else
                        {
                            this._existingControlValue.Remove(field.Id.ToString());
                        }
                    }
                    else if (control.Control is OptionProperties)
                    {
                        if (value is string)
                        {
                            ((OptionProperties)control.Control).CheckedItems = (string)value;
                        }
                        else
                        {
                            this._existingControlValue.Remove(field.Id.ToString());
                        }
                    }
                    else if (control.Control is FormattedTextAreaEditor)
                    {
                        // Formatted text accepts any non-null object; a null entry is removed from
                        // the snapshot.
                        if (value != null)
                        {
                            ((FormattedTextAreaEditor)control.Control).Value = value;
                        }
                        else
                        {
                            this._existingControlValue.Remove(field.Id.ToString());
                        }
                    }
                    else if (control.Control is TableProperty)
                    {
                        if (value != null)
                        {
                            ((TableProperty)control.Control).Values = value as List<TableRowValues>;
                        }
                        else
                        {
                            this._existingControlValue.Remove(field.Id.ToString());
                        }
                    }
                    else if (control.Control is LongTextEditor)
                    {
                        var longTextEditor = control.Control as LongTextEditor;
                        if (longTextEditor != null)
                        {
                            var stringValue = value as string;

                            if (stringValue != null)
                            {
                                // XHTML is converted to RTF; any other string is assumed to be RTF
                                // already and assigned unchanged.
                                longTextEditor.Rtf = XHTMLUtil.IsXHTML(stringValue) ? XHTMLUtil.ConvertToRtf(stringValue) : stringValue;
                            }
                            else
                            {
                                this._existingControlValue.Remove(field.Id.ToString());
                            }
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Clean the value of the controls.
		/// </summary>
		/// <param name="control"></param>
		private void CleanValue(CustomPropertyControl control)
		{

			// Resets each editor to its empty state according to its type; the row and its
			// definition remain.
			if (control.Control is TextAreaEditor || control.Control is DateProperty || control.Control is NumberProperty)
			{
				control.Control.Text = string.Empty;
			}
			else if (control.Control is AttachmentProperty)
			{
				((AttachmentProperty)control.Control).SetValue(null);
			}
			else if (control.Control is UltraComboEditor)
			{
				((UltraComboEditor)control.Control).SelectedItem = null;
			}
			else if (control.Control is OptionProperties)
			{
                ((OptionProperties)control.Control).CheckedItems = string.Empty;
			}
			else if (control.Control is FormattedTextAreaEditor)
			{
				((FormattedTextAreaEditor)control.Control).Value = null;
			}
			else if (control.Control is TableProperty)
			{
                ((TableProperty)control.Control).CleanControl();
			}
			else if (control.Control is LongTextEditor)
			{
				var longTextEditor = control.Control as LongTextEditor;

				if (longTextEditor != null)
				{
					longTextEditor.Clear();
				}
			}
		}

		/// <summary>
		/// Take the value controls and call the others methods to create each controls
		/// </summary>
		/// <param name="field"></param>
		/// <returns></returns>
		private CustomPropertyControl GetAttributeControl(ExtendedAttribute<ElementType> field)
		{
			// The cache is created lazily; it outlives each rebuild, so rows and their event hooks
			// are reused instead of created again.
			if (this._existingControls == null)
			{
				this._existingControls = new Dictionary<string, CustomPropertyControl>();
			}

			CustomPropertyControl control = null;
			if (this._existingControls.ContainsKey(field.Id.ToString()))
			{
				// A reused row gets a fresh clone of the current definition as its Tag, so later
				// edits compare against the latest state.
				control = this._existingControls[field.Id.ToString()];
				control.Tag = field.Clone();
			}
			else
			{
				control = new CustomPropertyControl();
				// The Id string as name is what GetControl, IsGuid and the value snapshot use to
				// find this row again.
				control.Name = field.Id.ToString();
				control.Tag = field.Clone();

				// New rows start with their toolbar hidden; VisibleButtons may show it again for a
				// row that was just moved.
				control.ChangeToolbarButtonsVisibility(false);

				#region Events

				control.ControlName = field.Name;

				// Handlers are attached only when a row is created, so a reused row never gets
				// duplicate subscriptions.
				control.DeleteClick += new EventHandler(DeleteAttribute_Click);
				control.MoveUpClick += new EventHandler(MoveAttributeUp_Click);
				control.MoveDownClick += new EventHandler(MoveAttributeDown_Click);
				control.EditClick += new EventHandler(EditAttribute_Click);
				control.ShareClick += new EventHandler(ShareAttribute_Click);
				control.ToolbarButtonsVisibleChanged += new EventHandler(Control_ToolbarButtonsVisibleChanged);
				control.GotFocus += new EventHandler(Control_GotFocus);

				#endregion

				// Anchored on both sides so the row stretches with the panel, in addition to the
				// explicit width set during layout.
				control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			}

			// Configures or swaps the inner editor for the attribute type and registers the row in
			// the cache.
			this.SetControlProperties(field, control);
            control.AreButtonsEnabled = _isEnabledButtons;

            //Hides the share button if the custom artifact type is not found.
            if (this._element.ElementType == ElementType.CustomArtifact)
            {
                CustomArtifact attribute = (CustomArtifact)this._element;
                // The share button is hidden when the element's custom artifact type is not in the
                // collection; this requires the collection to have been set.
                CustomArtifactType customArtifactType = this._customArtifactTypeCollection[attribute.CustomArtifactTypeId];
                if (customArtifactType == null)
                {
                    control.IsShareButtonVisible = false;
                }
            }
			this.VisibleButtons(field, control);
			// Last step, so the snapshot value goes into the editor that the attribute type now
			// requires.
			this.SetControlValue(field, control);

			return control;
		}

		/// <summary>
		/// Set the properties to the control
		/// </summary>
		/// <param name="field"></param>
		/// <param name="control"></param>
		private void SetControlProperties(ExtendedAttribute<ElementType> field, CustomPropertyControl control)
		{
			// Every branch below reuses the row's editor when it already has the right type;
			// otherwise a new editor is created and the old one removed, so changing the type
			// always swaps the editor.
			if (field != null && control != null)
			{
				control.ControlName = field.Name;

				if (field.AttributeType == ExtendedAttributeType.Text)
				{
					//Get a new text editor control
					LongTextEditor control1 = control.Control as LongTextEditor;

					if (control1 == null)
					{
						control1 = new LongTextEditor();
						control.RemoveControl();
					}

					// Long and short text, including links, offer the zoom button.
					control.IsZoomButtonAvailable = true;
					control.Control = control1;
				}
				else if (field.AttributeType == ExtendedAttributeType.SimpleText || field.AttributeType == ExtendedAttributeType.Link)
				{
					TextAreaEditor control1 = null;

					if (control.Control != null && control.Control is TextAreaEditor)
					{
						control1 = (TextAreaEditor)control.Control;
					}
					else
					{
						control1 = new TextAreaEditor();
						control.RemoveControl();
					}

					control1.Message = field.Description;
					// Simple text and link fields are single-line; only link fields are marked as
					// links.
					control1.IsMultiline = false;
					if (field.AttributeType == ExtendedAttributeType.Link)
					{
                        control1.IsLink = true;
					}
					control.IsZoomButtonAvailable = true;
                    control.Control = control1;
				}
                else if (field.AttributeType == ExtendedAttributeType.Attachments
                     || field.AttributeType == ExtendedAttributeType.AttachmentsNotLinked
                     || field.AttributeType == ExtendedAttributeType.AttachmentLinkedImage)
                {
                    AttachmentProperty control1 = null;

                    if (control.Control != null && control.Control is AttachmentProperty)
                    {
                        control1 = (AttachmentProperty)control.Control;
                    }
                    else
                    {
                        control1 = new AttachmentProperty();
                        control.RemoveControl();
                    }

                    // The attachment editor needs the element Id, model and diagram in addition to
                    // the description.
                    control1.ElementId = this._element.Id.ToString();
                    control1.Model = this._model;
                    control1.Diagram = this._diagram;
                    control1.Message = field.Description;
                    // Plain attachments also get a file filter; plain and not-linked attachments
                    // do not link the file, linked images do.
                    if (field.AttributeType == ExtendedAttributeType.Attachments)
                    {
                        control1.Filter = PrireNor.PM.Resources.UI.Controls.CaptionStrings.AttachmentsCustomProperty;
                        control1.IsFileLinked = false;
                    }
                    if (field.AttributeType == ExtendedAttributeType.AttachmentsNotLinked)
                    {
                        control1.IsFileLinked = false;
                    }
                    if (field.AttributeType == ExtendedAttributeType.AttachmentLinkedImage)
                    {
                        control1.IsFileLinked = true;
                    }

                    control.Control = control1;
                }
				else if (field.AttributeType == ExtendedAttributeType.Date)
				{
					DateProperty control1 = null;

					if (control.Control != null && control.Control is DateProperty)
					{
						control1 = (DateProperty)control.Control;
					}
					else
					{
						control1 = new DateProperty();
						control.RemoveControl();

					}

					control1.Message = field.Description;
					control.Control = control1;

				}
				else if (field.AttributeType == ExtendedAttributeType.Number)
				{
					NumberProperty control1 = null;

					if (control.Control != null && control.Control is NumberProperty)
					{
						control1 = (NumberProperty)control.Control;
					}
					else
					{
						control1 = new NumberProperty();
						control.RemoveControl();
					}

					// The first two options hold the minimum and maximum, parsed with the current
					// culture, and the editor starts at the minimum. Example: options "0" and
					// "100" give the range 0 to 100 and the initial text "0". Fewer than two
					// options throw.
					control1.MinValue = double.Parse(field.Options[0]);
					control1.MaxValue = double.Parse(field.Options[1]);
					control1.Text = field.Options[0];
					control1.Message = field.Description;
					control.Control = control1;

				}
				else if (field.AttributeType == ExtendedAttributeType.Options)
				{
					UltraComboEditor control1 = null;
					if (control.Control != null && control.Control is UltraComboEditor)
					{
						control1 = (UltraComboEditor)control.Control;
					}
					else
					{
						control1 = new UltraComboEditor();
						control.RemoveControl();
					}

					// The description is shown as a tooltip attached to the combo box instead of a
					// message.
					ControlTooltip tooltip = new ControlTooltip();
					tooltip.Text = field.Description;
					tooltip.Control = control1;
					control1.DropDownStyle = DropDownStyle.DropDown;
					control1.DisplayStyle = EmbeddableElementDisplayStyle.Office2007;
					// The item list is rebuilt from the options on each call, so a reused combo
					// box does not keep stale entries. Each option passes through ChangeText
					// before it becomes both value and display text.
					control1.Items.Clear();
					foreach (string item in field.Options)
					{
						string changetext = ChangeText(item);
						control1.Items.Add(changetext, changetext);
					}

					control.Control = control1;
					// The combo box width is fixed after it is placed in the row.
					control.Control.Width = 100;
				}
				else if (field.AttributeType == ExtendedAttributeType.CheckBoxes || field.AttributeType == ExtendedAttributeType.RadioButtons)
				{
					OptionProperties control1 = null;

					if (control.Control != null && control.Control is OptionProperties)
					{
						control1 = (OptionProperties)control.Control;
					}
					else
					{
						control1 = new OptionProperties();
						control.RemoveControl();
					}

					control1.Message = field.Description;
					// The editor receives the attribute type name, which tells checkboxes and
					// radio buttons apart, and the raw options.
					control1.ControlType = field.AttributeType.ToString();
					control1.Options = field.Options;
					control.Control = control1;
				}
				else if (field.AttributeType == ExtendedAttributeType.Table)
				{
					TableProperty control1 = null;

					if (control.Control != null && control.Control is TableProperty)
					{
						control1 = (TableProperty)control.Control;
					}
					else
					{
						control1 = new TableProperty();
						control.RemoveControl();
					}

					// Table editors get the same context as the rest of the control, plus the
					// column definitions.
					control1.CustomArtifactTypeCollection = _customArtifactTypeCollection;
					control1.Model = _model;
					control1.Element = _element;
					control1.Diagram = _diagram;
					control1.Columns = field.TableColumns;
					control.Control = control1;
				}

                // Registers or replaces the row in the cache. The cache must already exist, which
                // GetAttributeControl ensures.
                if (!_existingControls.ContainsKey(field.Id.ToString()))
                {
                    _existingControls.Add(field.Id.ToString(), control);
                }
                else
                {
                    _existingControls[field.Id.ToString()] = control;
                }
			}
		}

		/// <summary>
		/// Verify the control state and then to show his buttons
		/// </summary>
		/// <param name="field"></param>
		/// <param name="control"></param>
		private void VisibleButtons(ExtendedAttribute<ElementType> field, CustomPropertyControl control)
		{
			// Only the row moved last shows its toolbar after a rebuild.
			if (this._idControlUporDown == field.Id.ToString())
			{
				control.ChangeToolbarButtonsVisibility(true);
			}
		}
        #endregion

        #region Private Methods
        /// <summary>
        /// Linear search over the snapshot by key; returns null when the key is absent.
        /// </summary>
        private object GetControlValue(Dictionary<string, object> existingControls, string field)
        {
            foreach (var item in existingControls)
            {
                if (item.Key.ToString() == field)
                {
                    return item.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the new field in the model.
        /// </summary>
        /// <param name="attribute">New attribute.</param>
        private void ChangeAttributeInModel(ExtendedAttribute<ElementType> attribute)
        {
            // An attribute that already exists is updated in place; an unknown one is added to the
            // definitions and appended to the current element type's order.
            var oldProperty = _model.ExtendedAttributes.Definitions[attribute.Id];
            if (oldProperty != null)
            {
                if (oldProperty.AttributeType != attribute.AttributeType)
                {
                    // When the type changes, the values already stored for this attribute are
                    // cleared through RemoveSharedValues before the new definition is copied in.
                    PrireNor.PM.BusinessEntities.Util.ExtendedAttributeUtil.RemoveSharedValues(_model.ExtendedAttributes, attribute);
                }

                // Copying into the existing instance keeps every order and reference that holds
                // that instance up to date.
                oldProperty.CopyFrom(attribute);
            }
            else
            {
                _model.ExtendedAttributes.Definitions.Add(attribute);

                ExtendedAttributeOrder<ElementType> order = null;
                if (_element.ElementType == ElementType.CustomArtifact)
                {
                    order = _model.ExtendedAttributes.ElementTypes[((CustomArtifact)_element).CustomArtifactTypeId].AttributesOrder;
                }
                else
                {
                    order = _model.ExtendedAttributes.ElementTypes[_element.ElementType].AttributesOrder;
                }

                order.ExtendedAttributes.Add(attribute);
            }

            // The local list is re-read from the model after either branch, so it matches what was
            // stored.
            _extendedAttributesDefinition = PrireNor.PM.BusinessEntities.Util.ExtendedAttributeUtil.GetExtendedAttributes(_model.ExtendedAttributes, _element);

        }

        /// <summary>
        /// Finds the position by Id with a linear search; when no definition matches it returns 0,
        /// the first position.
        /// </summary>
        private int GetIndex(ExtendedAttribute<ElementType> property)
        {
            for (int i = 0; i < _extendedAttributesDefinition.Count; i++)
            {
                if (_extendedAttributesDefinition[i].Id.CompareTo(property.Id) == 0)
                    return i;
            }
            return 0;
        }

        /// <summary>
        /// Hide all of the buttons in all ExtendedAttributes
        /// </summary>
        private void HideAllButtons()
        {
            Control.ControlCollection controls = this.panelExControls.Controls;

            // Hides the toolbar on every row, whichever row triggered the change.
            foreach (CustomPropertyControl control in controls)
            {
                    control.ChangeToolbarButtonsVisibility(false);
            }
        }

        /// <summary>
        /// Change a format text to a valid text
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private string ChangeText(string text)
        {
            // Copies the text but skips the character that directly follows an appended ampersand,
            // after which it resets and keeps the next one. Example "A&&B": A is kept, the first &
            // is kept, the second & is skipped, B is kept, giving "A&B".
            string textToReturn = "";
            string oldChar = "";
            char PrevChar;
            var Chars = text.ToCharArray();
            for (int i = 0; i < Chars.Length; i++)
            {
                PrevChar = Chars[i];
                if (oldChar != "&")
                    textToReturn += PrevChar.ToString();
                if (oldChar == "&" && textToReturn.Substring(textToReturn.Length - 1) == "&")
                    oldChar = "";
                else
                    oldChar = PrevChar.ToString();
            }
            return textToReturn;
        }

        /// <summary>
        /// Sets the width of the control in the generator
        /// </summary>
        /// <param name="control">Control to be sized.</param>
        private void SetCustomPropertyControlWidth(Control control)
        {
            // Example: with a panel 300 pixels wide and a visible vertical scrollbar 17 pixels
            // wide, the row becomes 283 pixels wide; without a scrollbar it stays 300.
            control.Width = this.panelExControls.Width - (this.panelExControls.VerticalScroll.Visible ? SystemInformation.VerticalScrollBarWidth : 0);
        }

        /// <summary>
        /// Gets a custom property control gor a given tag.
        /// </summary>
        /// <param name="name">Name of the control.</param>
        /// <returns>A custom property control.</returns>
        private CustomPropertyControl GetControl(string name)
        {
            // Searches nested children too, and returns the first match, or null when it is not a
            // CustomPropertyControl or nothing matches.
            Control[] controls = this.panelExControls.Controls.Find(name, true);

            if (controls.Length > 0)
            {
                return controls[0] as CustomPropertyControl;
            }

            return null;
        }

        /// <summary>
        /// Refreshes one row after its definition was edited, keeping its position and, where the
        /// type allows, its value.
        /// </summary>
        private void ModifyExtendedAttribute(ExtendedAttribute<ElementType> newAttribute)
        {
            ExtendedAttribute<ElementType> oldProperty = null;
            CustomPropertyControl control = this.GetControl(newAttribute.Id.ToString());

            if (control != null)
            {
                // The previous definition comes from the row's Tag, a clone taken at the last
                // rebuild.
                oldProperty = (ExtendedAttribute<ElementType>)control.Tag;
            }

            // Without a row there is nothing to compare against, so nothing is changed.
            if (oldProperty == null)
            {
                return;
            }

            //Getting the old position of the control
            int oldPositionOfControl = _extendedAttributesDefinition.IndexOf(oldProperty.Id);

            //Getting the values of the value
            _existingControlValue = this.GetExistingControlValues();

            //Verified if the custom property change the type is a table
            //and if the old custom property has values in the table
            //then its will required than the value of the old table columns
            //know the custom property need remove the old values of the column
            if (newAttribute.AttributeType == ExtendedAttributeType.Table)
            {
                var rowList = new List<TableRowValues>();
                foreach (var item in _existingControlValue)
                {
                    if (item.Key.CompareTo(newAttribute.Id.ToString()) == 0
                        && item.Value is List<TableRowValues>)
                    {
                        rowList = (List<TableRowValues>)item.Value;
                    }
                }
                removeValues(oldProperty.TableColumns, newAttribute.TableColumns, rowList);
            }

            //Remove the control before modify
            if (this._existingControls.ContainsKey(newAttribute.Id.ToString()))
            {
                // Dropping the cached row makes GetAttributeControl build a new one, unless the
                // branch below registers it again.
                this._existingControls.Remove(newAttribute.Id.ToString());
            }

            //Verified the attribute type changed
            if (oldProperty.AttributeType != newAttribute.AttributeType)
            {
                // When a table becomes some other type, its column definitions are cleared.
                if (oldProperty.AttributeType == ExtendedAttributeType.Table)
                {
                    //Is required verify the attribute if is a table, because if not, the attribute is a element from table
                    newAttribute.TableColumns = null;
                }

                // On a type change the saved value and the cached row are discarded, so the new
                // editor starts empty.
                this._existingControlValue.Remove(oldProperty.Id.ToString());
                this._existingControls.Remove(oldProperty.Id.ToString());
            }
            else
            {
                // With the same type, the existing row is reconfigured and registered in the cache
                // again, so the rebuild reuses it with its value.
                this.SetControlProperties(newAttribute, this.GetControl(newAttribute.Id.ToString()));
            }

            // The new definition takes the old slot, or is appended when it was not in the list.
            // Example: editing B in [A, B, C] keeps it at index 1.
            if (this._extendedAttributesDefinition.Contains(newAttribute.Id))
            {
                this._extendedAttributesDefinition.Remove(newAttribute.Id);
                this._extendedAttributesDefinition.Insert(oldPositionOfControl, newAttribute);
            }
            else
            {
                this._extendedAttributesDefinition.Add(newAttribute);
            }
        }

        /// <summary>
        /// Creates a new set of controls to refresh window
        /// </summary>
        /// <param name="listField">list of Custom Properties which are neccessary to create</param>
        private void GenerateAttributes(ExtendedAttributeCollection<ElementType> listField)
        {
            // A null list leaves the current rows untouched.
            if (listField != null)
            {
                // All layouts are suspended while the rows are cleared and re-added, so the panel
                // is laid out once at the end.
                this.ultraFlowLayoutManager1.SuspendLayout();
                this.SuspendLayout();
                this.panelEx.SuspendLayout();
                this.panelExControls.SuspendLayout();

                // Clearing detaches the rows without disposing them; the cache keeps them for
                // reuse.
                this.panelExControls.Controls.Clear();

                foreach (ExtendedAttribute<ElementType> field in listField)
                {
                    // Reuses a cached row where possible and restores its value from the snapshot.
                    CustomPropertyControl control = this.GetAttributeControl(field);
                    this.panelExControls.Controls.Add(control);

                    SetCustomPropertyControlWidth(control);
                }

                this.panelExControls.ResumeLayout();
                this.panelEx.ResumeLayout();
                this.ResumeLayout();
                this.ultraFlowLayoutManager1.ResumeLayout();
                // Forces the flow layout to stack the new rows vertically in order at once.
                this.ultraFlowLayoutManager1.PerformLayout();
            }
        }

        /// <summary>
        /// Addd processing to create new attribute to current element and change the previous element
        /// customArtifactType value if it is necessary.
        /// </summary>
        /// <param name="newAttribute">Holds all the information about the new extended attribute.</param>
        private void ChangeAttributeElementType(ExtendedAttribute<ElementType> newAttribute)
        {
            // Looks up the model's element-type entry for the current element: by custom artifact
            // type Id for custom artifacts, by element type otherwise.
            AttributeElementTypeItem<ElementType> current = null;
            if (_element.ElementType == ElementType.CustomArtifact)
            {
                Guid? customArtifactType = ((CustomArtifact)_element).CustomArtifactTypeId;
                current = _model.ExtendedAttributes.ElementTypes.GetItem(customArtifactType.Value);
                // The entry is added to the attribute's element types and the attribute to that
                // entry's order, each only if not already present, so repeated calls add no
                // duplicates.
                if (current != null && !newAttribute.ElementTypes.Contains(customArtifactType.Value))
                {
                    newAttribute.ElementTypes.Add(current);
                }
                if (current != null && !current.AttributesOrder.ExtendedAttributes.Contains(newAttribute.Id))
                {
                    current.AttributesOrder.ExtendedAttributes.Add(newAttribute);
                }
            }
            else
            {
                current = _model.ExtendedAttributes.ElementTypes.GetItem(_element.ElementType);
                if (current != null && !newAttribute.ElementTypes.Contains(_element.ElementType))
                {
                    newAttribute.ElementTypes.Add(current);
                }
                // For ordinary element types the entry is expected to exist in the model.
                if (!current.AttributesOrder.ExtendedAttributes.Contains(newAttribute.Id))
                {
                    current.AttributesOrder.ExtendedAttributes.Add(newAttribute);
                }
            }

            // When no entry exists for a custom artifact type, a new one is created for that type
            // and added to the model.
            if (current == null)
            {
                current = new AttributeElementTypeItem<ElementType>();
                current.CustomArtifactTypeId = ((CustomArtifact)_element).CustomArtifactTypeId;
                current.ElementType = ElementType.CustomArtifact;
                _model.ExtendedAttributes.ElementTypes.Add(current);
            }

            // The definition is added to the model only if its Id is not registered yet.
            if (!_model.ExtendedAttributes.Definitions.Contains(newAttribute.Id))
            {
                _model.ExtendedAttributes.Definitions.Add(newAttribute);
            }
        }

        /// <summary>
        /// Remove the values of the colums that are not in the new values
        /// when the field is a Table
        /// </summary>
        /// <param name="oldCustomProperties">Old columns of a Custom Properties Table</param>
        /// <param name="newCustomProperties">Last columns of the Custom Properties Table</param>
        /// <param name="tableRowValues">Actual content of the Cumstom Properties Table</param>
        private void removeValues(ExtendedAttributeCollection<ElementType> oldCustomProperties, ExtendedAttributeCollection<ElementType> newCustomProperties, List<TableRowValues> tableRowValues)
        {
            // Nothing is removed unless the old columns, the new columns and the current rows are
            // all present.
            if (oldCustomProperties == null || newCustomProperties == null || tableRowValues == null)
            {
                return;
            }

            //Verified the old and the new properties that exit in the global property collection
            foreach (ExtendedAttribute<ElementType> newProperty in newCustomProperties)
            {
                // Only columns present in both the old and new definitions with a changed type
                // lose their values; unchanged columns keep them.
                ExtendedAttribute<ElementType> oldProperty = oldCustomProperties[newProperty.Id];

                //Verified the status of the property if change.
                //If the control was not change the type, then verified
                //the properties of the table
                if (oldProperty != null)
                {
                    if (oldProperty.AttributeType != newProperty.AttributeType)
                    {
                        //Remove the properties of the table
                        foreach (TableRowValues row in tableRowValues)
                        {
                            // Removes that column's cell from each row of the table currently
                            // being edited.
                            ExtendedAttributeValue attributesValue = row.Find(value => value.ExtendedAttributeId.CompareTo(oldProperty.Id) == 0);
                            row.Remove(attributesValue);
                        }

                        // Remove the Attribute values of the table
                        if (this._model.ExtendedAttributes.Values != null)
                        {
                            if (this._model.ExtendedAttributes.Values.Values != null)
                            {
                                // Also walks every stored value in the model, down to each table
                                // row, and removes the cell of this column wherever it is stored.
                                foreach (DiagramAttributeValues fieldValueRow in this._model.ExtendedAttributes.Values.Values)
                                {
                                    foreach (ElementAttributeValues fieldValueCell in fieldValueRow)
                                    {
                                        if (fieldValueCell.Values != null)
                                        {
                                            foreach (ExtendedAttributeValue fieldSubValueCell in fieldValueCell.Values)
                                            {
                                                if (fieldSubValueCell.TableValues != null)
                                                {
                                                    foreach (var tvalue in fieldSubValueCell.TableValues)
                                                    {
                                                        int index = -1;
                                                        foreach (var rvalue in tvalue)
                                                        {
                                                            if (rvalue.ExtendedAttributeId.CompareTo(newProperty.Id) == 0)
                                                            {
                                                                index = tvalue.IndexOf(rvalue);
                                                                break;
                                                            }
                                                        }
                                                        // At most one cell per row is removed, the first one
                                                        // with that column's Id.
                                                        if (index >= 0)
                                                        {
                                                            tvalue.RemoveAt(index);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When the user do change to ReadOnly status to
        /// element check this property
        /// </summary>
        private void UpdateIsReadOnlyProperty()
        {
            // The add link follows the read-only state.
            linkLabelAddField.Enabled = !_isReadOnly;

            foreach (Control control in this.panelExControls.Controls)
            {
                var extendedAttribute = control as CustomPropertyControl;
                if (extendedAttribute != null)
                {
                    // Every row gets the current button and read-only state, whether it was just
                    // created or reused.
                    extendedAttribute.AreButtonsEnabled = _isEnabledButtons;
                    extendedAttribute.IsReadOnly = _isReadOnly;
                    if (!_isReadOnly)
                    {
                        var attribute = extendedAttribute.Tag as ExtendedAttribute<ElementType>;
                        if (attribute != null)
                        {
                            // Leaving read-only mode offers the zoom button again for text, simple
                            // text and link rows.
                            if (attribute.AttributeType == ExtendedAttributeType.Text
                                || attribute.AttributeType == ExtendedAttributeType.SimpleText
                                || attribute.AttributeType == ExtendedAttributeType.Link)
                            {
                                extendedAttribute.IsZoomButtonAvailable = true;
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
