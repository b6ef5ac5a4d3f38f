using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinListView;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.BPMN20;
using Infragistics.Win;
using PrireNor.PM.UI.Controls.CustomProperties;

namespace PrireNor.PM.UI.Controls.CustomProperties
{
    public partial class ColumnsEditor : UserControl, IValidable
    {
        private List<ExtendedAttribute<ElementType>> columns;

        public ColumnsEditor()
        {
            InitializeComponent();
            lblColumns.Text = CaptionStrings.CustomPropertyEditor_Columns;

            //Event for column actions
            this.columnListEditor.AddColumn += new ItemActivatedEventHandler(this.AddColumn);
            this.columnListEditor.RemoveColumn += new ItemActivatedEventHandler(this.RemoveColumn);
            this.columnListEditor.ChangePropertyName += new ItemActivatedEventHandler(this.ChangePropertyName);
            this.columnListEditor.UpdatePropertyControl += new ItemActivatedEventHandler(this.UpdatePropertyControl);
            this.columnListEditor.UpdateColumn += new ItemActivatedEventHandler(this.UpdateColumn);

            //Remove the choice option
            if (this.customPropertyEditor1.uceType.Items.Count > 0)
            {
                foreach (ValueListItem item in this.customPropertyEditor1.uceType.Items)
                {
                    ExtendedAttributeType itemType = (ExtendedAttributeType)item.Tag;
                    if (itemType == ExtendedAttributeType.Choice)
                    {
                        // The loop stops right after the removal, so enumeration never resumes
                        // over the changed collection.
                        this.customPropertyEditor1.uceType.Items.Remove(item);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the columns.
        /// </summary>
        /// <value>The columns.</value>
        public List<ExtendedAttribute<ElementType>> Columns
        {
            get
            {
                // The result follows the order of the list editor, and names with no matching
                // column are dropped.
                List<string> list = this.columnListEditor.Value;
                List<ExtendedAttribute<ElementType>> columns = new List<ExtendedAttribute<ElementType>>();
                foreach (string variable in list)
                {
                    ExtendedAttribute<ElementType> column = this.GetCustomProperty(variable);
                    if (column != null)
                    {
                        columns.Add(column);
                    }
                }
                return columns;
            }
            set
            {
                // This keeps the caller's list itself, so AddColumn and RemoveColumn change that
                // same list.
                this.columns = value;
                List<string> list = new List<string>();
                foreach (ExtendedAttribute<ElementType> customProperty in value)
                {
                    list.Add(customProperty.Name);
                }
                this.columnListEditor.Value = list;
            }
        }

        /// <summary>
        /// Adds the column.
        /// </summary>
        /// <param name="name">The name.</param>
        private void AddColumn(string name)
        {
            ExtendedAttribute<ElementType> column = new ExtendedAttribute<ElementType>();
            column.Name = name;
            // A fresh id is given at creation, so a later rename keeps the column's identity.
            column.Id = Guid.NewGuid();
            // Columns may never have been set, so the first added column creates the list.
            if (this.columns == null)
            {
                this.columns = new List<ExtendedAttribute<ElementType>>();
            }
            this.columns.Add(column);
            // Fields left over from the previously shown column are cleared before the new one is
            // loaded.
            this.customPropertyEditor1.CleanFields();

            // The editor gets a clone, so its edits reach the stored column only when UpdateColumn
            // copies them back.
            this.customPropertyEditor1.Value = (ExtendedAttribute<ElementType>)column.Clone();
        }

        /// <summary>
        /// Adds the column.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinListView.ItemActivatedEventArgs"/> instance containing the event data.</param>
        private void AddColumn(object sender, ItemActivatedEventArgs e)
        {
            string newName = e.Item.Value.ToString();
            this.AddColumn(newName);
        }

        /// <summary>
        /// Removes the column.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinListView.ItemActivatedEventArgs"/> instance containing the event data.</param>
        private void RemoveColumn(object sender, ItemActivatedEventArgs e)
        {
            if (this.columns != null)
            {
                ExtendedAttribute<ElementType> column = this.GetCustomProperty(e.Item.Value.ToString());
                if (column != null)
                {
                    this.columns.Remove(column);
                }
            }
        }

        /// <summary>
        /// Changes the name.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinListView.ItemActivatedEventArgs"/> instance containing the event data.</param>
        private void ChangePropertyName(object sender, ItemActivatedEventArgs e)
        {
            string newName = e.Item.Value.ToString();
            ExtendedAttribute<ElementType> sel = this.customPropertyEditor1.Value;
            if (sel != null)
            {
                // The lookup uses the shown column's Id, then the name still shown in the editor,
                // so it has to run before either name is changed.
                ExtendedAttribute<ElementType> currentColumn = this.columns.Find(c => c.Id.Equals(sel.Id))
                    ?? this.GetCustomProperty(sel.Name);
                if (currentColumn != null)
                {
                    currentColumn.Name = newName;
                }
                // The editor's copy is renamed too, so the clone below and later lookups by the
                // editor's name match the stored column.
                sel.Name = newName;
                this.customPropertyEditor1.CleanFields();

                this.customPropertyEditor1.Value = (ExtendedAttribute<ElementType>)sel.Clone();
            }
        }

        /// <summary>
        /// Updates the column.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinListView.ItemActivatedEventArgs"/> instance containing the event data.</param>
        private void UpdateColumn(object sender, ItemActivatedEventArgs e)
        {
            UltraListViewItem item = new UltraListViewItem();
            item = e.Item;
            string id = item.Value.ToString();
            if (this.columns != null && this.columns.Count > 0)
            {
                ExtendedAttribute<ElementType> column = this.GetCustomProperty(id);
                if (column != null)
                {
                    ExtendedAttribute<ElementType> sel = this.customPropertyEditor1.Value;
                    // The duplicate check runs only when the name changed. Otherwise the column
                    // would find its own name and every save would be rejected.
                    if (column.Name.CompareTo(sel.Name) != 0 && this.ExistsColumn(sel.Name))
                    {
                        MessageBoxPrireNor.Show(this, string.Format(Messages.ColumnEditor_NameExist, sel.Name), " ", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    column.Name = sel.Name;
                    column.AttributeType = sel.AttributeType;
                    column.Description = sel.Description;
                    column.Options = sel.Options;

                    // The list item takes the new name because all later lookups go by the item's
                    // value.
                    e.Item.Value = column.Name;
                }
            }
        }

        /// <summary>
        /// Exists the name column.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <returns></returns>
        private bool ExistsColumn(string columnName)
        {
            // Names are compared untrimmed here, unlike GetCustomProperty.
            foreach (ExtendedAttribute<ElementType> column in this.columns)
            {
                if (column.Name.CompareTo(columnName) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Updates the control property.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinListView.ItemActivatedEventArgs"/> instance containing the event data.</param>
        private void UpdatePropertyControl(object sender, ItemActivatedEventArgs e)
        {
            UltraListViewItem item = new UltraListViewItem();
            item = e.Item;
            string id = item.Value.ToString();
            ExtendedAttribute<ElementType> column = this.GetCustomProperty(id);
            if (column != null)
            {
                // A clone is shown, so browsing columns never changes them until UpdateColumn.
                this.customPropertyEditor1.Value = (ExtendedAttribute<ElementType>)column.Clone();
            }
        }

        /// <summary>
        /// Gets the custom property.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        private ExtendedAttribute<ElementType> GetCustomProperty(string name)
        {
            // This needs columns to be set first. The loop does not check it for null.
            foreach (ExtendedAttribute<ElementType> column in this.columns)
            {
                // Both names are trimmed. The comparison is culture-sensitive and
                // case-sensitive, and with duplicate names the first column wins.
                if (column.Name.Trim().CompareTo(name.Trim()) == 0)
                {
                    return column;
                }
            }

            return null;
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        bool IValidable.Validate()
        {            
            // Only the property editor's fields are validated. Column name uniqueness is checked
            // in UpdateColumn.
            return ((IValidable)this.customPropertyEditor1).Validate();
        }

        //Indicates whether the edition can be cancelled
        public bool CanCancel()
        {
            return true;
        }
    }
}
