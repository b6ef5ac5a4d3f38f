/*
 * A list editor of strings that turns list actions into column-level events for its subscribers
 * and adds buttons to move the selected entry up or down. Activating, leaving edit mode, adding
 * and removing entries each raise their own event, and the last touched item is kept in
 * activeItem. Whenever the value is read or another item is about to be activated, that remembered
 * item is pushed out again through UpdateColumn, so listeners can store pending changes first.
 * Moving an entry rebuilds every list item from its text, so item keys always follow list
 * position.
 */
using PrireNor.PM.UI.Controls.Property;
using Infragistics.Win.UltraWinListView;

namespace PrireNor.PM.UI.Controls.CustomProperties
{
    public class ColumnListEditor : ListEditor
    {
        /// <summary>
        /// The item last activated, left after editing or added; it stays set after later actions
        /// until one of those replaces it, and UpdateActiveItem() re-announces it.
        /// </summary>
        private UltraListViewItem activeItem;
        /// <summary>
        /// AddColumn fires after a new entry is appended, RemoveColumn before selected entries are
        /// removed, ChangePropertyName after an item leaves edit mode, UpdateColumn to flush the
        /// remembered item, and UpdatePropertyControl when an item becomes active.
        /// </summary>
        public event ItemActivatedEventHandler AddColumn;
        public event ItemActivatedEventHandler RemoveColumn;
        public event ItemActivatedEventHandler ChangePropertyName;
        public event ItemActivatedEventHandler UpdateColumn;
        public event ItemActivatedEventHandler UpdatePropertyControl;

        public ColumnListEditor()
        {
            InitializeComponent();
            // Only the add and remove button images are swapped here; the up and down images come
            // from the form resources in InitializeComponent.
            ImageAddButton = Resources.UI.Controls.Images.element_add_24;
            ImageRemoveButton = Resources.UI.Controls.Images.element_delete_24;
        }

        /// <summary>
        /// Reading the value first raises UpdateColumn for the remembered item, so subscribers can
        /// store its pending changes before the strings are returned.
        /// </summary>
        public override System.Collections.Generic.List<string> Value 
        {
            get
            {
                UpdateActiveItem();
                return base.Value;
            }

            set
            {
                base.Value = value;
            }
        }

        /// <summary>
        /// Adds the up and down buttons next to the inherited add and remove buttons, limits the
        /// list to one selected item and connects the list's activation and edit events.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColumnListEditor));
            this.btnUp = new DevComponents.DotNetBar.ButtonX();
            this.btnDown = new DevComponents.DotNetBar.ButtonX();
            this.panelMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ulvList)).BeginInit();
            this.SuspendLayout();
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.btnDown);
            this.panelMain.Controls.Add(this.btnUp);
            this.panelMain.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelMain.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelMain.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelMain.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelMain.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelMain.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelMain.Style.GradientAngle = 90;
            this.panelMain.Controls.SetChildIndex(this.ulvList, 0);
            this.panelMain.Controls.SetChildIndex(this.btnAdd, 0);
            this.panelMain.Controls.SetChildIndex(this.btnUp, 0);
            this.panelMain.Controls.SetChildIndex(this.btnDown, 0);
            this.panelMain.Controls.SetChildIndex(this.btnRemove, 0);
            // 
            // ulvList
            // 
            this.ulvList.ItemSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            this.ulvList.ItemSettings.SelectionType = Infragistics.Win.UltraWinListView.SelectionType.Single;
            this.ulvList.MainColumn.AllowSizing = Infragistics.Win.DefaultableBoolean.False;
            this.ulvList.ViewSettingsIcons.ImageSize = new System.Drawing.Size(0, 0);
            this.ulvList.ViewSettingsList.ImageSize = new System.Drawing.Size(0, 0);
            this.ulvList.ViewSettingsList.MultiColumn = false;
            this.ulvList.ItemActivating += new Infragistics.Win.UltraWinListView.ItemActivatingEventHandler(this.ulvList_ItemActivating);
            this.ulvList.ItemExitedEditMode += new Infragistics.Win.UltraWinListView.ItemExitedEditModeEventHandler(this.ulvList_ItemExitedEditMode);
            this.ulvList.ItemActivated += new Infragistics.Win.UltraWinListView.ItemActivatedEventHandler(this.ulvList_ItemActivated);
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new System.Drawing.Point(155, 191);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(128, 191);
            // 
            // btnUp
            // 
            this.btnUp.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUp.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnUp.Image = ((System.Drawing.Image)(resources.GetObject("btnUp.Image")));
            this.btnUp.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnUp.Location = new System.Drawing.Point(182, 191);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(25, 25);
            this.btnUp.TabIndex = 3;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnDown
            // 
            this.btnDown.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDown.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnDown.Image = ((System.Drawing.Image)(resources.GetObject("btnDown.Image")));
            this.btnDown.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnDown.Location = new System.Drawing.Point(209, 191);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(25, 25);
            this.btnDown.TabIndex = 4;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // ColumnListEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ColumnListEditor";
            this.panelMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ulvList)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Finds the item whose key equals newItem's key and gives it newItem's text passed through
        /// changeString; only the first match changes, and nothing happens if no key matches.
        /// </summary>
        public void UpdateActiveItem(UltraListViewItem newItem)
        {
            foreach (UltraListViewItem item in ulvList.Items)
            {
                if (item.Key.CompareTo(newItem.Key) == 0)
                {
                    item.Value = changeString((newItem.Value).ToString());
                    ulvList.Refresh();
                    break;
                }
            }
        }

        /// <summary>
        /// Moves the selected entry one place up by reordering a copy of the texts and rebuilding
        /// the list, so every key is renumbered from "0".
        /// </summary>
        private void btnUp_Click(object sender, System.EventArgs e)
        {
            if (ulvList.Items.Count > 0 && ulvList.SelectedItems.Count > 0)
            {
                System.Collections.Generic.List<string> preArrayList = new System.Collections.Generic.List<string>();
                foreach (UltraListViewItem item in ulvList.Items)
                {
                    preArrayList.Add((item.Value).ToString());
                }

                System.Collections.Generic.List<UltraListViewItem> arrayList = new System.Collections.Generic.List<UltraListViewItem>();
                foreach (UltraListViewItem item in ulvList.SelectedItems)
                {
                    arrayList.Add(item);
                }
                ulvList.SelectedItems.Clear();

                foreach (UltraListViewItem item in arrayList)
                {
                    // Example: with [A, B, C] and B at index 1, B is removed and put back at index
                    // 0, giving [B, A, C].
                    int index = item.Index;

                    // The first entry cannot move higher, so the list is left in its original
                    // order.
                    if (index <= 0)
                        break;

                    preArrayList.RemoveAt(index);
                    preArrayList.Insert(index - 1, (item.Value).ToString());
                }

                ulvList.Items.Clear();

                int i = 0;
                foreach (System.String str in preArrayList)
                {
                    ulvList.Items.Add(i.ToString(), changeString(str));
                    i++;
                }

                // The selection is restored by matching text, so with duplicate texts the first
                // matching item becomes selected; items that cannot be found are skipped.
                foreach (UltraListViewItem item in arrayList)
                {
                    UltraListViewItem item1 = GetItem((item.Value).ToString());
                    if (item1 != null)
                        ulvList.SelectedItems.Add(item1);
                }
                
                // Keeps the restored selection visible even if the list loses focus.
                ulvList.ItemSettings.HideSelection = false;
                ulvList.Refresh();
            }
        }

        /// <summary>
        /// Mirrors btnUp_Click, but goes through the selection from the end so that lower entries
        /// move first.
        /// </summary>
        private void btnDown_Click(object sender, System.EventArgs e)
        {
            if (ulvList.Items.Count > 0 && ulvList.SelectedItems.Count > 0)
            {
                System.Collections.Generic.List<string> preArrayList = new System.Collections.Generic.List<string>();
                foreach (UltraListViewItem item in ulvList.Items)
                {
                    preArrayList.Add((item.Value).ToString());
                }

                System.Collections.Generic.List<UltraListViewItem> arrayList = new System.Collections.Generic.List<UltraListViewItem>();
                foreach (UltraListViewItem item in ulvList.SelectedItems)
                {
                    arrayList.Add(item);
                }
                ulvList.SelectedItems.Clear();

                for (int i = arrayList.Count - 1; i >= 0; i--)
                {
                    int index = arrayList[i].Index;

                    // Example: with [A, B, C] and B at index 1, B moves to index 2, giving [A, C,
                    // B]; the last entry stays where it is.
                    if (index >= 0 && index != ulvList.Items.Count - 1)
                    {
                        preArrayList.RemoveAt(index);
                        preArrayList.Insert(index + 1, (arrayList[i].Value).ToString());
                    }
                    if (index == ulvList.Items.Count - 1)
                        break;
                }
                ulvList.Items.Clear();

                int j = 0;

                foreach (System.String str in preArrayList)
                {
                    ulvList.Items.Add(j.ToString(), changeString(str));
                    j++;
                }

                foreach (UltraListViewItem item in arrayList)
                {
                    UltraListViewItem item1 = GetItem((item.Value).ToString());
                    if (item1 != null)
                        ulvList.SelectedItems.Add(item1);
                }
                
                ulvList.ItemSettings.HideSelection = false;
                ulvList.Refresh();
            }
        }

        /// <summary>
        /// Remembers the newly active item and tells listeners to show that item's settings.
        /// </summary>
        private void ulvList_ItemActivated(object sender, ItemActivatedEventArgs e)
        {
            if (e.Item != null)
            {
                activeItem = e.Item;
                ItemActivatedEventArgs iae = new ItemActivatedEventArgs(e.Item);
                OnUpdatePropertyControl(this, iae);
            }
        }

        /// <summary>
        /// Runs before the activation changes, so UpdateColumn still receives the item that is
        /// about to lose activation.
        /// </summary>
        private void ulvList_ItemActivating(object sender, ItemActivatingEventArgs e)
        {
            UpdateActiveItem();
        }

        private void ulvList_ItemExitedEditMode(object sender, ItemExitedEditModeEventArgs e)
        {
            if (e.Item != null)
            {
                activeItem = e.Item;
                ItemActivatedEventArgs newItemArgs = new ItemActivatedEventArgs(e.Item);
                OnChangePropertyName(this, newItemArgs);
            }
        }

        /// <summary>
        /// Returns the first item whose text equals the given value, or null if none match.
        /// </summary>
        private UltraListViewItem GetItem(string value)
        {
            if (ulvList.Items != null)
            {
                foreach (UltraListViewItem item in ulvList.Items)
                {
                    if (((item.Value).ToString()).CompareTo(value) == 0)
                        return item;
                }
            }
            return null;
        }

        private void UpdateActiveItem()
        {
            if (activeItem != null)
            {
                ItemActivatedEventArgs iae = new ItemActivatedEventArgs(activeItem);
                OnUpdateColumn(this, iae);
            }
        }

        /// <summary>
        /// Flushes the current item, appends a new entry through the base class, then announces the
        /// new last item as the active one.
        /// </summary>
        protected override void btnAdd_Click(object sender, System.EventArgs e)
        {
            UpdateActiveItem();
            ItemActivatedEventHandler changePropertyNameHandler = ChangePropertyName;
            // ChangePropertyName is detached while the base class adds the item, so any edit-mode
            // exit caused by the addition does not raise it; the same subscribers are attached
            // again after AddColumn. If there are no subscribers, both steps do nothing.
            ChangePropertyName -= changePropertyNameHandler;
            base.btnAdd_Click(sender, e);
            // Relies on the base class adding the new entry at the end of the list.
            activeItem = ulvList.Items[ulvList.Items.Count - 1];
            ItemActivatedEventArgs newItemArgs = new ItemActivatedEventArgs(activeItem);
            OnAddColumn(this, newItemArgs);
            ChangePropertyName += changePropertyNameHandler;
        }

        protected override void btnRemove_Click(object sender, System.EventArgs e)
        {
            UltraListViewSelectedItemsCollection selectedItems = ulvList.SelectedItems;
            // Raises RemoveColumn once for each selected item, always passing the first selected
            // item. With single selection that means one event for the selected entry, raised
            // before the base class removes it.
            for (int i = selectedItems.Count; i > 0; i--)
            {
                ItemActivatedEventArgs newItemArgs = new ItemActivatedEventArgs(selectedItems[0]);
                OnRemoveColumn(this, newItemArgs);
            }
            base.btnRemove_Click(sender, e);
        }

        /// <summary>
        /// Each On method raises its event only when it has subscribers, with this editor as the
        /// sender.
        /// </summary>
        protected virtual void OnAddColumn(object item, ItemActivatedEventArgs e)
        {
            if (AddColumn != null)
                AddColumn(item, e);
        }

        protected virtual void OnRemoveColumn(object item, ItemActivatedEventArgs e)
        {
            if (RemoveColumn != null)
                RemoveColumn(item, e);
        }

        protected virtual void OnChangePropertyName(object item, ItemActivatedEventArgs e)
        {
            if (ChangePropertyName != null)
                ChangePropertyName(item, e);
        }

        protected virtual void OnUpdateColumn(object item, ItemActivatedEventArgs e)
        {
            if (UpdateColumn != null)
                UpdateColumn(item, e);
        }

        protected virtual void OnUpdatePropertyControl(object item, ItemActivatedEventArgs e)
        {
            if (UpdatePropertyControl != null)
                UpdatePropertyControl(item, e);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevComponents.DotNetBar.ButtonX btnDown;
        private DevComponents.DotNetBar.ButtonX btnUp;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the controls themselves are released
            // by base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
