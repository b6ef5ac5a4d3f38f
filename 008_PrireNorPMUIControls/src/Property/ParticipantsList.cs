/*
 * Keeps a list of Resource objects and mirrors it into an UltraListView, where each item is keyed
 * by BpmnId and shows the DisplayName. The Add, Edit and Remove buttons, and a double-click on an
 * item, open a ControlDialog hosting a ParticipantEditor and then change the list. After each
 * change, copyListToControl rebuilds the view from scratch and selects an item by index. Removed
 * resources and BpmnId renames are recorded in two collections exposed to callers. Assigning a
 * non-null Value clears both records.
 */
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.UI.Controls.Common;

namespace PrireNor.PM.UI.Controls.Property
{
    /// <summary>
    /// List of participat for a process
    /// </summary>
    public class ParticipantsList : System.Windows.Forms.UserControl
    {
        #region Fields

        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.PanelEx panelMain;
        private Infragistics.Win.UltraWinListView.UltraListView ulvList;
        private DevComponents.DotNetBar.ButtonX btnEdit;
        private DevComponents.DotNetBar.ButtonX btnRemove;
        private DevComponents.DotNetBar.ButtonX btnAdd;
        private DevComponents.DotNetBar.LabelX ulResources;
        /// <summary>
        /// Receives each Resource that btnRemove_Click takes out of the list, in removal order, and
        /// is emptied whenever a non-null Value is assigned.
        /// </summary>
        private System.Collections.Generic.List<Resource> _resourceRolesRemoved;
        /// <summary>
        /// Maps the BpmnId a resource had just before an edit to the BpmnId it has after. Renaming
        /// A to B stores A-&gt;B; renaming that same item from B to C later adds a separate B-&gt;C
        /// entry.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> _resourceChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Backs Value; the getter hands out this same instance, so changes a caller makes to it
        /// are not shown in ulvList until the next copyListToControl.
        /// </summary>
        private System.Collections.Generic.List<Resource> list = new System.Collections.Generic.List<Resource>();

        /// <summary>
        /// Gets a list of Resources
        /// </summary>
        /// <value>
        /// A participant list.
        /// </value>
        [System.ComponentModel.DefaultValue(null),
        System.ComponentModel.Browsable(false)]
        public System.Collections.Generic.List<Resource> Value
        {
            get
            {
                return this.list;
            }

            set
            {
                // A null assignment is ignored, leaving the current list, view and change records
                // as they are.
                if (value != null)
                {
                    // Copies the items first so that assigning the instance Value itself returned
                    // still works; otherwise Clear would empty the source before AddRange read it.
                    Resource[] items = value.ToArray();
                    this.list.Clear();
                    this.list.AddRange(items);
                    // Rebuilds the view and selects the first item.
                    this.copyListToControl(0);

                    if (this._resourceRolesRemoved != null)
                    {
                        this._resourceRolesRemoved.Clear();
                    }

                    if (this._resourceChanged != null)
                    {
                        this._resourceChanged.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of Removed Resources items
        /// </summary>
        public System.Collections.Generic.List<Resource> ResourceRolesRemoved
        {
            get
            {
                return this._resourceRolesRemoved;
            }
        }

        /// <summary>
        /// Gets items changed in the resource control
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> ResourcesChanged
        {
            get
            {
                return this._resourceChanged;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParticipantsList"/> class.
        /// </summary>
        public ParticipantsList()
        {
            this.InitializeComponent();
            // Both collections are created after InitializeComponent, which is why the Value
            // setter checks them for null.
            this._resourceRolesRemoved = new System.Collections.Generic.List<BusinessEntities.BPMN20.Resource>();
            this._resourceChanged = new System.Collections.Generic.Dictionary<string, string>();
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParticipantsList));
            this.panelMain = new DevComponents.DotNetBar.PanelEx();
            this.ulResources = new DevComponents.DotNetBar.LabelX();
            this.ulvList = new Infragistics.Win.UltraWinListView.UltraListView();
            this.btnEdit = new DevComponents.DotNetBar.ButtonX();
            this.btnRemove = new DevComponents.DotNetBar.ButtonX();
            this.btnAdd = new DevComponents.DotNetBar.ButtonX();
            this.panelMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.ulvList).BeginInit();
            this.SuspendLayout();
            //
            // panelMain
            //
            resources.ApplyResources(this.panelMain, "panelMain");
            this.panelMain.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelMain.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelMain.Controls.Add(this.ulResources);
            this.panelMain.Controls.Add(this.ulvList);
            this.panelMain.Controls.Add(this.btnEdit);
            this.panelMain.Controls.Add(this.btnRemove);
            this.panelMain.Controls.Add(this.btnAdd);
            this.panelMain.Name = "panelMain";
            this.panelMain.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelMain.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelMain.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelMain.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelMain.Style.GradientAngle = 90;
            //
            // ulResources
            //
            resources.ApplyResources(this.ulResources, "ulResources");
            this.ulResources.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ulResources.Name = "ulResources";
            this.ulResources.TextAlignment = System.Drawing.StringAlignment.Far;
            //
            // ulvList
            //
            resources.ApplyResources(this.ulvList, "ulvList");
            this.ulvList.ItemSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            this.ulvList.ItemSettings.SelectionType = Infragistics.Win.UltraWinListView.SelectionType.Single;
            this.ulvList.Name = "ulvList";
            this.ulvList.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.List;
            this.ulvList.ViewSettingsIcons.ImageSize = new System.Drawing.Size(0, 0);
            this.ulvList.ViewSettingsList.ImageSize = new System.Drawing.Size(0, 0);
            this.ulvList.ViewSettingsList.MultiColumn = false;
            this.ulvList.ItemDoubleClick += new Infragistics.Win.UltraWinListView.ItemDoubleClickEventHandler(this.ulvList_ItemDoubleClick);
            //
            // btnEdit
            //
            resources.ApplyResources(this.btnEdit, "btnEdit");
            this.btnEdit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnEdit.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnEdit.ImagePosition = DevComponents.DotNetBar.eImagePosition.Bottom;
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            //
            // btnRemove
            //
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRemove.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnRemove.ImagePosition = DevComponents.DotNetBar.eImagePosition.Bottom;
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            //
            // btnAdd
            //
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAdd.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnAdd.ImagePosition = DevComponents.DotNetBar.eImagePosition.Bottom;
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            //
            // ParticipantsList
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panelMain);
            this.Name = "ParticipantsList";
            this.panelMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.ulvList).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region Events

        /// <summary>
        /// Handles Click event for btnAdd control.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnAdd_Click(object sender, System.EventArgs e)
        {
            // Only a DialogResult of OK is acted on. The new resource is appended only if
            // GetResource returns non-null and no listed resource has the same DisplayName.
            using (ControlDialog dialog = new ControlDialog())
            {
                dialog.Text = PrireNor.PM.Resources.UI.Controls.CaptionStrings.ParticipantList_NewParticipant;
                dialog.MaximizeBox = false;
                dialog.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
                ParticipantEditor editor = new ParticipantEditor();
                dialog.Control = editor;

                // Cancelling or closing the dialog leaves the list unchanged.
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    Resource resource = editor.GetResource();
                    if (resource != null)
                    {
                        if (this.ExistsResource(resource) == false)
                        {
                            this.list.Add(resource);
                            // The view is rebuilt with the first item selected, not the newly
                            // appended one.
                            this.copyListToControl(0);
                        }
                        else
                        {
                            // A duplicate DisplayName only shows a message; nothing is added.
                            MessageBoxPrireNor.Show(this, PrireNor.PM.Resources.UI.Controls.Messages.ParticipantList_ParticipantExist, string.Empty, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Edits the resource.
        /// </summary>
        private void EditResource()
        {
            // Does nothing when no item is selected. ulvList is set to single selection, so the
            // first selected item is the only one.
            if (this.ulvList.SelectedItems != null && this.ulvList.SelectedItems.Count > 0)
            {
                int index = this.ulvList.SelectedItems[0].Index;
                using (ControlDialog dialog = new ControlDialog())
                {
                    dialog.Text = PrireNor.PM.Resources.UI.Controls.CaptionStrings.ParticipantList_EditParticipant;
                    dialog.MaximizeBox = false;
                    ParticipantEditor editor = new ParticipantEditor();
                    // The editor works on a clone, so a cancelled dialog leaves the stored
                    // resource unchanged.
                    editor.SetResource((Resource)this.list[index].Clone());
                    dialog.Control = editor;

                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        Resource resource = editor.GetResource();
                        if (resource != null)
                        {
                            // The rename is recorded before the list entry is replaced, because
                            // the old BpmnId is read from list[index].
                            if (this.list[index].BpmnId.CompareTo(resource.BpmnId) != 0)
                            {
                                if (this._resourceChanged.ContainsKey(this.list[index].BpmnId) == true)
                                {
                                    this._resourceChanged[this.list[index].BpmnId] = resource.BpmnId;
                                }
                                else
                                {
                                    this._resourceChanged.Add(this.list[index].BpmnId, resource.BpmnId);
                                }
                            }

                            // Replaces the entry in place and keeps the same item selected after
                            // the rebuild.
                            this.list[index] = resource;
                            this.copyListToControl(index);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles Click event for btnEdit control.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnEdit_Click(object sender, System.EventArgs e)
        {
            this.EditResource();
        }

        /// <summary>
        /// Handles Click event for btnRemove control.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnRemove_Click(object sender, System.EventArgs e)
        {
            // Does nothing when no item is selected.
            if (this.ulvList.SelectedItems != null && this.ulvList.SelectedItems.Count > 0)
            {
                int index = this.ulvList.SelectedItems[0].Index;
                // The removed resource is recorded before RemoveAt, while list[index] still refers
                // to it.
                this._resourceRolesRemoved.Add(this.list[index]);
                this.list.RemoveAt(index);
                // Moves the selection to the previous item; removing index 2 of 4 selects index 1,
                // and removing index 0 keeps 0. If the list becomes empty, copyListToControl only
                // clears the view, so no index is used.
                if (index != 0)
                {
                    index = index - 1;
                }

                this.copyListToControl(index);
            }
        }

        /// <summary>
        /// Handles ItemDoubleClick event for ulvList control.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinListView.ItemDoubleClickEventArgs"/> instance containing the event data.</param>
        private void ulvList_ItemDoubleClick(object sender, Infragistics.Win.UltraWinListView.ItemDoubleClickEventArgs e)
        {
            this.EditResource();
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Copies the list of <see cref="Resource"/>s to the ultraListView control
        /// </summary>
        /// <param name="indexSelected">Index selected.</param>
        private void copyListToControl(int indexSelected)
        {
            // The view is always cleared first, so an empty or null list leaves ulvList with no
            // items.
            this.ulvList.Items.Clear();

            if (this.list != null && this.list.Count > 0)
            {
                foreach (Resource resource in this.list)
                {
                    string description = resource.DisplayName;
                    // The BpmnId becomes the item key and the DisplayName becomes its shown value.
                    Infragistics.Win.UltraWinListView.UltraListViewItem item = new Infragistics.Win.UltraWinListView.UltraListViewItem(resource.BpmnId);
                    item.Value = description;
                    this.ulvList.Items.Add(item);
                }

                if (this.ulvList.Items.Count > 0)
                {
                    // indexSelected must fall within the rebuilt items. Callers pass 0, the edited
                    // index, or the removed index minus one, which stay in range because items are
                    // rebuilt one-to-one from list.
                    Infragistics.Win.UltraWinListView.UltraListViewItem item = this.ulvList.Items.GetItem(indexSelected) as Infragistics.Win.UltraWinListView.UltraListViewItem;
                    this.ulvList.SelectedItems.Add(item);
                    // Keeps the selection highlighted when ulvList does not have focus.
                    this.ulvList.ItemSettings.HideSelection = false;
                }
            }
        }

        /// <summary>
        /// Check if the resource exist on the list
        /// </summary>
        /// <param name="resource">The resource.</param>
        /// <returns>A Boolean value indicating if resource exist </returns>
        private bool ExistsResource(Resource resource)
        {
            // Duplicates are judged only by DisplayName, not BpmnId. A null resource is never
            // reported as existing.
            if (resource != null)
            {
                foreach (Resource _resource in this.list)
                {
                    // Uses string equality, so the comparison is case-sensitive and two null names
                    // count as equal.
                    if (_resource.DisplayName == resource.DisplayName)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion
    }
}
