/*
 * A one-line property editor that shows a list of strings in a label and has a "..." button that
 * opens an editor dialog. The OptionOtherProperties value passed to the constructor picks which
 * editor opens. ListEditor edits the plain strings held in list. TableEditor edits the
 * extended-attribute columns, and the label then shows their names. Both setters and both dialog
 * paths end in fillList, which rebuilds the label text. The list and columns fields are kept
 * separately: changing columns never changes what Value returns.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.Resources;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.UI.Controls.Property;
using DevComponents.DotNetBar;

namespace PrireNor.PM.UI.Controls.CustomProperties
{
    public partial class OtherProperties : UserControl
    {
        #region Attributes
        /// <summary>
        /// Strings for list mode; Value returns this instance itself, and the list editor replaces
        /// it on OK.
        /// </summary>
        private List<string> list = new List<string>();
        /// <summary>
        /// Columns for table mode; filled with clones by the Columns setter, or replaced by the
        /// editor's result on OK.
        /// </summary>
        private List<ExtendedAttribute<ElementType>> columns = new List<ExtendedAttribute<ElementType>>();
        private List<Participant> participantList = new List<Participant>();
        /// <summary>
        /// Set once in the constructor; decides which editor the button opens.
        /// </summary>
        private OptionOtherProperties optionProperties;
        #endregion

        public OtherProperties(OptionOtherProperties option)
        {
            this.InitializeComponent();
            this.optionProperties = option;
        }

        #region Properties
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public List<string> Value
        {
            get
            {
                return list;
            }
            set
            {
                // Null is ignored and keeps the current list and label; otherwise the caller's own
                // list instance is stored and displayed.
                if (value != null)
                {
                    list = value;
                    this.fillList(value);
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
                return columns;
            }
            set
            {
                // Null is ignored. Columns replace the existing ones as Clone() results, not
                // as the caller's instances.
                if (value != null)
                {
                    // A new list is built, and the names are collected in the same order so the
                    // label matches the columns.
                    columns = new List<ExtendedAttribute<ElementType>>();
                    List<string> nameColumns = new List<string>();
                    foreach (ExtendedAttribute<ElementType> column in value)
                    {
                        nameColumns.Add(column.Name);
                        columns.Add((ExtendedAttribute<ElementType>)column.Clone());
                    }
                    this.fillList(nameColumns);
                }
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Handles the Click event of the btnChange control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnChange_Click(object sender, EventArgs e)
        {
            // Any other option value makes the button do nothing.
            switch (this.optionProperties)
            {
                case OptionOtherProperties.ListEditor:
                    ShowListEditor();
                    break;
                case OptionOtherProperties.TableEditor:
                    ShowTableEditor();
                    break;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Shows the list editor.
        /// </summary>
        private void ShowListEditor()
        {
            using (ControlDialog dialog = new ControlDialog())
            {
                dialog.Text = PrireNor.PM.Resources.UI.Controls.CaptionStrings.OtherProperties_Options;
                dialog.MaximizeBox = false;
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;

                ListEditor listEditor = new ListEditor();
                listEditor.NameItem = PrireNor.PM.Resources.UI.Controls.CaptionStrings.OtherProperties_Option;
                listEditor.Tittle = PrireNor.PM.Resources.UI.Controls.CaptionStrings.OtherProperties_Options;
                listEditor.ImageAddButton = PrireNor.PM.Resources.UI.Controls.Images.element_add_24;
                listEditor.ImageRemoveButton = PrireNor.PM.Resources.UI.Controls.Images.element_delete_24;
                listEditor.Value = list;

                dialog.Control = listEditor;

                // On Cancel the field and label stay as they were; on OK both take the editor's
                // result.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    this.list = listEditor.Value;
                    this.fillList(list);
                }
            }
        }

        /// <summary>
        /// Shows the table editor.
        /// </summary>
        private void ShowTableEditor()
        {
            using (ControlDialog dialog = new ControlDialog())
            {
                dialog.Text = PrireNor.PM.Resources.UI.Controls.CaptionStrings.TableProperty_EditColumns;
                dialog.MaximizeBox = false;
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;

                ColumnsEditor columnsEditor = new ColumnsEditor();
                // The editor gets a new list holding the same column objects, not the field's list
                // instance.
                columnsEditor.Columns = new List<ExtendedAttribute<ElementType>>(this.columns);

                dialog.Control = columnsEditor;

                if (dialog.ShowDialog() == DialogResult.OK)
                {
					//Clear list
					this.lblList.Text = string.Empty;
					
                    // The label was already cleared, so a null result leaves columns null and the
                    // label empty.
                    this.columns = columnsEditor.Columns;
                    if (this.columns != null)
                    {
                        // This local list hides the field of the same name, so Value keeps
                        // returning the earlier strings.
                        List<String> list = new List<string>();
                        foreach (ExtendedAttribute<ElementType> column in this.columns)
                        {
                            list.Add(column.Name);
                        }
                        this.fillList(list);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the list.
        /// </summary>
        /// <param name="list">The list.</param>
        private void fillList(List<string> list)
        {
            // Replaces the label text with the items joined by "; ". For example, "A", "B", "C"
            // gives "A; B; C". A null or empty list leaves the label empty.
            this.lblList.Text = string.Empty;
            if (list != null)
            {
                string coma = "";
                foreach (string items in list)
                {
                    // The separator is empty before the first item and "; " after it, so the text
                    // has no leading or trailing separator.
                    this.lblList.Text += coma + items;
                    coma = "; ";
                }
            }
        }
        #endregion
    }
}
