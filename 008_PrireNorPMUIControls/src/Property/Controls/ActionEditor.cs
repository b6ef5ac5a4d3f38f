/*
 * Lets the user edit a presentation action by pairing a combo of action types with a child
 * ActionType control that does the actual editing. The write-only properties pass their values
 * straight through to the child. Assigning Action records its type, hands the action and type to
 * the child, then selects the matching combo entry. Reading Action takes the child's action and
 * stamps it with the type held here. Picking an entry in the combo parses it back into an action
 * type and tells the child to switch to it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel;

using PrireNor.PM.BusinessEntities;

using Infragistics.Win.UltraWinEditors;
using Infragistics.Win;
using System.Drawing.Design;
using Infragistics.Shared;

using ActionEntity = PrireNor.PM.BusinessEntities.Actions.PresentationAction;
using ActionTypeEntity = PrireNor.PM.BusinessEntities.ActionType;
using PrireNor.PM.BusinessEntities.Documentation;

using ResourcesUI = PrireNor.PM.Resources.UI.Controls;

namespace PrireNor.PM.UI.Controls.Property.Controls
{
    /// <summary>
    /// This type is a property editor for the ActionOnHistor
    /// </summary>
    public partial class ActionEditor : UserControl
    {
        #region Fields

        /// <summary>
        /// Holds the type chosen in the combo or taken from the last assigned action; the Action
        /// getter writes it onto the returned action, so it overrides whatever type the child's
        /// action carries.
        /// </summary>
        private PrireNor.PM.BusinessEntities.ActionType _actionType;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor of the control
        /// </summary>
        public ActionEditor()
        {
            this.InitializeComponent();
            // Must run after InitializeComponent, because uceType is created there.
            this.FillTypeInCombo();
        }

        #endregion

        #region Properties
        /// <summary>
        /// Set the list of extended attributes to be showed
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ExtendedAttributeCollection<PrireNor.PM.BusinessEntities.BPMN20.ElementType> ExtendedAttributes
        {
            set
            {
                // Nothing is kept in this control; the value lives only in the child editor.
                this.actionType.ExtendedAttributes = value;
            }
        }

        /// <summary>
        /// Set the extended attribute values
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ExtendedAttributeValueCollection ExtendedAttributeValues
        {
            set
            {
                this.actionType.ExtendedAttributeValues = value;
            }
        }

        /// <summary>
        /// Set the project temp path so the control can retrieve
        /// some resources editing it
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ProjectTempPath
        {
            set
            {
                this.actionType.ProjectTempPath = value;
            }
        }

        /// <summary>
        /// Set the model path for resource editing purposes
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ModelDirectory
        {
            set
            {
                this.actionType.ModelDirectory = value;
            }
        }

        /// <summary>
        /// Gets or sets the action
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ActionEntity Action
        {
            get
            {
                ActionEntity action = this.actionType.Action;
                // The child's action object itself gets its Type overwritten before being
                // returned, so callers and the child see the same type.
                action.Type = this._actionType;
                return action;
            }
            set
            {
                if (value != null)
                {
                    this._actionType = value.Type;
                }
                else
                {
                    // A null action is shown as the None type.
                    this._actionType = ActionTypeEntity.None;
                }

                // The child receives the action before its type, and the combo is synchronized
                // last so its selection reflects the values already pushed.
                this.actionType.Action = value;
                this.actionType.Type = this._actionType;
                this.SelectTypeInCombo(value);
            }
        }

        /// <summary>
        /// Set the element
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PrireNor.PM.BusinessEntities.BPMN20.GraphicalElementBase Element
        {
            set
            {
                this.actionType.Element = value;
            }
        }

        /// <summary>
        /// Refresh the instacne
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            this.actionType.Refresh();
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Handles the change index event of the combo editor
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Event arguments</param>
        private void uceType_SelectionChanged(object sender, EventArgs e)
        {
            // Each item's data value is the enum name added by FillTypeInCombo, for example
            // "Image", which Enum.Parse turns back into ActionTypeEntity.Image.
            string type = uceType.SelectedItem.DataValue.ToString();
            this._actionType = (ActionTypeEntity)Enum.Parse(typeof(ActionTypeEntity), type);
            this.actionType.Type = this._actionType;


            // The selected item is parsed a second time here, giving the same value as
            // _actionType, and the child is asked to switch its action to that type.
            this.actionType.ChangeActionType((ActionTypeEntity)Enum.Parse(typeof(ActionTypeEntity), this.uceType.SelectedItem.DataValue.ToString()));
        }
        #endregion

        #region Methods

        /// <summary>
        /// Fills the combo with the types
        /// </summary>
        private void FillTypeInCombo()
        {
            // Enum.GetNames yields the names in declaration order, so index 0 is the first
            // declared type; each item stores the name as its data value and a localized caption
            // as its display text.
            foreach (string type in Enum.GetNames(typeof(ActionTypeEntity)))
            {
                this.uceType.Items.Add(type, this.GetActionType((ActionTypeEntity)Enum.Parse(typeof(ActionTypeEntity), type)));
            }
        }

        /// <summary>
        /// Maps each action type to its localized caption; any value without its own case gets the
        /// None caption.
        /// </summary>
        private string GetActionType(ActionTypeEntity type)
        {
            switch (type)
            {
                case ActionTypeEntity.None:
                    return ResourcesUI.CaptionStrings.ActionType_None;
                case ActionTypeEntity.Link:
                    return ResourcesUI.CaptionStrings.ActionType_Link;
                case ActionTypeEntity.File:
                    return ResourcesUI.CaptionStrings.ActionType_File;
                case ActionTypeEntity.Image:
                    return ResourcesUI.CaptionStrings.ActionType_Image;
                case ActionTypeEntity.Text:
                    return ResourcesUI.CaptionStrings.ActionType_Text;
                default:
                    return ResourcesUI.CaptionStrings.ActionType_None;
            }
        }

        /// <summary>
        /// Selects in the combo the type of the action
        /// </summary>
        /// <param name="action">action to be show</param>
        private void SelectTypeInCombo(ActionEntity action)
        {
            if (action == null)
            {
                // Here the change handler stays attached, so this selection can raise
                // SelectionChanged and make the child switch to the first listed type.
                this.uceType.SelectedIndex = 0;
                return;
            }

            foreach (ValueListItem item in uceType.Items)
            {
                // Items are matched by comparing enum names as strings; if none matches, the
                // current selection is left as it is.
                if (item.DataValue.ToString().CompareTo(action.Type.ToString()) == 0)
                {
                    // Detaching the handler keeps a programmatic selection from running
                    // uceType_SelectionChanged, so the child is not told to change the type of an
                    // action that already has it.
                    this.uceType.SelectionChanged -= this.uceType_SelectionChanged;
                    this.uceType.SelectedItem = item;
                    this.uceType.SelectionChanged += this.uceType_SelectionChanged;
                    return;
                }
            }
        }


        #endregion
    }
}
