/*
 * A Windows Forms user control with two list views: ulvOrigin holds the diagrams still available
 * and ulvResult holds the chosen diagrams in the user's order. DiagramCollection must be set
 * first, because it stores the full collection in _diagrams and fillControl looks up every item's
 * Tag there by Id. Setting SelectedDiagrams then preloads ulvResult and removes the same Ids from
 * ulvOrigin. The buttons move selected or all items between the lists and shift chosen items up or
 * down. Reordering rebuilds ulvResult from a reordered collection and restores the selection by
 * key, and reading SelectedDiagrams returns the Tags of ulvResult in displayed order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities;
using Infragistics.Win.UltraWinListView;
using PrireNor.PM.Resources.General;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Controls.Property.Controls
{
    /// <summary>
    /// Lets the user choose diagrams and set their order.
    /// </summary>
    public class SortDiagrams : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private DevComponents.DotNetBar.PanelEx panelEx;
        private UltraListView ulvOrigin;
        private UltraListView ulvResult;
        private DevComponents.DotNetBar.LabelX lbSelectedDiagrams;
        private DevComponents.DotNetBar.LabelX lbAvailableDiagrams;
        private DevComponents.DotNetBar.ButtonX btnBackAll;
        private DevComponents.DotNetBar.ButtonX btnGoAll;
        private DevComponents.DotNetBar.ButtonX btnBack;
        private DevComponents.DotNetBar.ButtonX btnGo;
        private DevComponents.DotNetBar.ButtonX btnDown;
        private DevComponents.DotNetBar.ButtonX btnUp;
        /// <summary>
        /// Full diagram collection from DiagramCollection; fillControl indexes it by Id for each
        /// item's Tag, so it must be non-null whenever a non-empty list is filled, and btnBackAll
        /// rebuilds ulvOrigin from it.
        /// </summary>
        CollaborationCollection _diagrams;

        #region "Constructor and destructor"

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the panel with both list views, labels and six buttons, takes layout and images
        /// from the resources, and wires each button's Click to its handler below.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SortDiagrams));
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.btnDown = new DevComponents.DotNetBar.ButtonX();
            this.btnUp = new DevComponents.DotNetBar.ButtonX();
            this.btnBackAll = new DevComponents.DotNetBar.ButtonX();
            this.btnGoAll = new DevComponents.DotNetBar.ButtonX();
            this.btnBack = new DevComponents.DotNetBar.ButtonX();
            this.btnGo = new DevComponents.DotNetBar.ButtonX();
            this.ulvResult = new Infragistics.Win.UltraWinListView.UltraListView();
            this.lbSelectedDiagrams = new DevComponents.DotNetBar.LabelX();
            this.lbAvailableDiagrams = new DevComponents.DotNetBar.LabelX();
            this.ulvOrigin = new Infragistics.Win.UltraWinListView.UltraListView();
            this.panelEx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ulvResult)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ulvOrigin)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx
            // 
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
            this.panelEx.Controls.Add(this.btnDown);
            this.panelEx.Controls.Add(this.btnUp);
            this.panelEx.Controls.Add(this.btnBackAll);
            this.panelEx.Controls.Add(this.btnGoAll);
            this.panelEx.Controls.Add(this.btnBack);
            this.panelEx.Controls.Add(this.btnGo);
            this.panelEx.Controls.Add(this.ulvResult);
            this.panelEx.Controls.Add(this.lbSelectedDiagrams);
            this.panelEx.Controls.Add(this.lbAvailableDiagrams);
            this.panelEx.Controls.Add(this.ulvOrigin);
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // btnDown
            // 
            this.btnDown.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnDown, "btnDown");
            this.btnDown.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnDown.CommandParameter = null;
            this.btnDown.Image = ((System.Drawing.Image)(resources.GetObject("btnDown.Image")));
            this.btnDown.ImagePosition = DevComponents.DotNetBar.eImagePosition.Right;
            this.btnDown.Name = "btnDown";
            this.btnDown.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
            this.btnDown.Click += new EventHandler(btnDown_Click);
            // 
            // btnUp
            // 
            this.btnUp.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnUp, "btnUp");
            this.btnUp.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnUp.CommandParameter = null;
            this.btnUp.Image = ((System.Drawing.Image)(resources.GetObject("btnUp.Image")));
            this.btnUp.ImagePosition = DevComponents.DotNetBar.eImagePosition.Right;
            this.btnUp.Name = "btnUp";
            this.btnUp.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
            this.btnUp.Click += new EventHandler(btnUp_Click);
            // 
            // btnBackAll
            // 
            this.btnBackAll.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnBackAll, "btnBackAll");
            this.btnBackAll.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnBackAll.CommandParameter = null;
            this.btnBackAll.Name = "btnBackAll";
            this.btnBackAll.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
            this.btnBackAll.Click += new EventHandler(btnBackAll_Click);
            // 
            // btnGoAll
            // 
            this.btnGoAll.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnGoAll, "btnGoAll");
            this.btnGoAll.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnGoAll.CommandParameter = null;
            this.btnGoAll.Name = "btnGoAll";
            this.btnGoAll.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
            this.btnGoAll.Click += new EventHandler(btnGoAll_Click);
            // 
            // btnBack
            // 
            this.btnBack.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnBack, "btnBack");
            this.btnBack.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnBack.CommandParameter = null;
            this.btnBack.Name = "btnBack";
            this.btnBack.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
            this.btnBack.Click += new EventHandler(btnBack_Click);
            // 
            // btnGo
            // 
            this.btnGo.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnGo, "btnGo");
            this.btnGo.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnGo.CommandParameter = null;
            this.btnGo.Name = "btnGo";
            this.btnGo.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
            this.btnGo.Click += new EventHandler(btnGo_Click);
            // 
            // ulvResult
            // 
            resources.ApplyResources(this.ulvResult, "ulvResult");
            this.ulvResult.Name = "ulvResult";
            this.ulvResult.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.Details;
            this.ulvResult.ViewSettingsList.MultiColumn = false;
            // 
            // lbSelectedDiagrams
            // 
            resources.ApplyResources(this.lbSelectedDiagrams, "lbSelectedDiagrams");
            // 
            // 
            // 
            this.lbSelectedDiagrams.BackgroundStyle.Class = "";
            this.lbSelectedDiagrams.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lbSelectedDiagrams.CommandParameter = null;
            this.lbSelectedDiagrams.Name = "lbSelectedDiagrams";
            // 
            // lbAvailableDiagrams
            // 
            resources.ApplyResources(this.lbAvailableDiagrams, "lbAvailableDiagrams");
            // 
            // 
            // 
            this.lbAvailableDiagrams.BackgroundStyle.Class = "";
            this.lbAvailableDiagrams.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lbAvailableDiagrams.CommandParameter = null;
            this.lbAvailableDiagrams.Name = "lbAvailableDiagrams";
            // 
            // ulvOrigin
            // 
            resources.ApplyResources(this.ulvOrigin, "ulvOrigin");
            this.ulvOrigin.ItemSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            this.ulvOrigin.Name = "ulvOrigin";
            this.ulvOrigin.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.Details;
            this.ulvOrigin.ViewSettingsList.MultiColumn = false;
            // 
            // SortDiagrams
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx);
            this.Name = "SortDiagrams";
            this.panelEx.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ulvResult)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ulvOrigin)).EndInit();
            this.ResumeLayout(false);
        }

        public SortDiagrams()
            : base()
        {
            //  
            // Required for Windows Form Designer support
            // 
            InitializeComponent();
        }
        #endregion
        #region "Public properties"

        /// <summary>
        /// diagrams selected
        /// </summary>
        public CollaborationCollection SelectedDiagrams
        {
            get
            {
                // A new collection is built on every read, in the current display order of
                // ulvResult, so reordering the list changes the order callers get.
                CollaborationCollection diagramList = new CollaborationCollection();
                foreach (UltraListViewItem item in ulvResult.Items)
                {
                    diagramList.Add((PrireNor.PM.BusinessEntities.BPMN20.Collaboration)item.Tag);
                }
                return diagramList;
            }
            set
            {
                // A null value is ignored and leaves both lists as they are.
                if (value != null)
                {
                    ulvResult.Items.Clear();
                    // Passing -1 fails the range check in fillControl, so no item in ulvResult is
                    // selected after loading.
                    this.fillControl(value, ulvResult, -1);
                    // delete diagrams in list
                    this.deleteEqualsElements(ulvOrigin, ulvResult);

                }
            }

        }

        /// <summary>
        /// All diagrams 
        /// </summary>
        public CollaborationCollection DiagramCollection
        {
            set
            {
                // The field is stored even when null, but the list is only filled for a non-null
                // value.
                _diagrams = value;
                if (value != null)
                {
                    // fillControl does not clear ulvOrigin first: items with the same Id are
                    // replaced and appended, and other existing items stay; index 0 selects the
                    // first item in the control.
                    this.fillControl(_diagrams, ulvOrigin, 0);
                }
            }

        }
        #endregion

        #region "Private methods"
        /// <summary>
        /// Delete a Item
        /// </summary>
        private void DeleteItem(string key)
        {
            // Does nothing when no item in ulvOrigin has this key.
            if (ulvOrigin.Items.Exists(key))
            {
                UltraListViewItem item = ulvOrigin.Items[key];
                ulvOrigin.Items.Remove(item);
            }
        }
        /// <summary>
        /// Insert a Item in end of the list
        /// </summary>
        private void InsertItem(UltraListViewItem item)
        {
            if (item != null)
            {
                // Both branches of the condition give Items.Count, so the item is always appended
                // at the end of ulvOrigin, not returned to its earlier place; a null item is
                // ignored.
                ulvOrigin.Items.Insert((ulvOrigin.Items.Count > 0) ? ulvOrigin.Items.Count : 0, item);
            }
        }
        private void fillControl(CollaborationCollection list,
                                UltraListView control, int select)
        {
            if (list != null && control != null)
            {
                foreach (PrireNor.PM.BusinessEntities.BPMN20.Collaboration item in list)
                {
                    string displayName = item.DisplayName;
                    if (displayName != null)
                    {
                        displayName = displayName.Replace("\n", " ");
                    }

                    // The Id string serves as both text and key, and the key is what the other
                    // methods use to find, replace and reselect items.
                    UltraListViewItem list1 = new UltraListViewItem(item.Id.ToString());
                    list1.Key = item.Id.ToString();
                    list1.Value = displayName;
                    list1.Appearance.Image = ShapeTypeImages.Diagram_16;
                    // The Tag comes from _diagrams for this Id, not from the list being filled, so
                    // every item carries the object held in the full collection.
                    list1.Tag = _diagrams[item.Id];

                    //Add the item to the control
                    if (control.Items.Exists(list1.Key))
                    {
                        // Removing an existing item with the same key keeps keys unique; the
                        // replacement goes to the end, not to the old position.
                        control.Items.Remove(control.Items[list1.Key]);
                    }

                    control.Items.Add(list1);
                }

                //Select an item based on the passed index
                if (list.Count > 0 && select < list.Count && select >= 0)
                {
                    // select is an index into control.Items, not into list, so when the control
                    // already had items, index 0 picks the first item in the control; callers pass
                    // -1 or list.Count + 1 to skip selection.
                    UltraListViewItem itemSelected = (UltraListViewItem)control.Items.GetItem(select);
                    control.SelectedItems.Clear();
                    control.SelectedItems.Add(itemSelected);
                    control.ItemSettings.HideSelection = false;

                    control.ActiveItem = itemSelected;
                    control.Refresh();
                }
            }
        }

        /// <summary>
        /// deleteEqualsElements
        /// Delete from the source control the elements that are also in the reference control
        /// </summary>
        /// <param name="source">Control to clean</param>
        /// <param name="reference">Control to compare with</param>
        private void deleteEqualsElements(UltraListView source, UltraListView reference)
        {
            // Compares each source item's Id string with every reference item's Id, keeps the ones
            // with no match in source order, then clears and refills source, which builds new
            // items with fresh Tags.
            CollaborationCollection diagramList = new CollaborationCollection();
            // select the diagram to delete
            foreach (UltraListViewItem Item1 in source.Items)
            {
                bool exist = false;
                foreach (UltraListViewItem Item2 in reference.Items)
                {
                    string id1 = ((PrireNor.PM.BusinessEntities.BPMN20.Collaboration)Item2.Tag).Id.ToString();
                    string id2 = ((PrireNor.PM.BusinessEntities.BPMN20.Collaboration)Item1.Tag).Id.ToString();
                    // Equal strings compare as 0, so this is an Id equality test; the inner loop
                    // stops at the first match.
                    if (id1.CompareTo(id2) == 0)
                    {
                        exist = true;
                        break;
                    }
                }
                if (exist == false)
                {
                    diagramList.Add((PrireNor.PM.BusinessEntities.BPMN20.Collaboration)Item1.Tag);
                }
            }
            // delete the selected diagram
            source.Items.Clear();
            // When every item matched, source is left empty and nothing is selected.
            if (diagramList.Count > 0)
            {
                this.fillControl(diagramList, source, 0);
            }
        }
        #endregion
        #region "Events of object"
        /// <summary>
        /// Event of object
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">Event genered</param>
        private void btnGo_Click(object sender, EventArgs e)
        {
            // Moves each selected available item to the end of ulvResult and keeps a selection in
            // ulvOrigin on the item that took its place.
            if (ulvOrigin.Items.Count > 0 && ulvOrigin.SelectedItems.Count > 0)
            {
                // The selection is copied first because removing items from ulvOrigin changes
                // SelectedItems while it would be enumerated.
                var items = new List<UltraListViewItem>();
                foreach (UltraListViewItem item in ulvOrigin.SelectedItems)
                {
                    items.Add(item);
                }
                foreach (UltraListViewItem item in items)
                {
                    // The index is read before removal, so afterwards it points at the following
                    // item; for example with A, B, C and B moved, index 1 now holds C, which gets
                    // selected.
                    int index = item.Index;
                    this.DeleteItem(item.Key);

                    // insert the item in the end of the list
                    ulvResult.Items.Add(item);
                    ulvResult.SelectedItems.Clear();
                    ulvResult.SelectedItems.Add(item);
                    ulvResult.ItemSettings.HideSelection = false;
                    ulvResult.ActiveItem = item;
                    ulvResult.Refresh();

                    //selected next item
                    if (index < ulvOrigin.Items.Count)
                    {
                        // Only reached when an item follows; moving the last item leaves ulvOrigin
                        // without this reselection.
                        UltraListViewItem obj1 = (UltraListViewItem)ulvOrigin.Items.GetItem(index);
                        ulvOrigin.SelectedItems.Clear();
                        ulvOrigin.SelectedItems.Add(obj1);
                        ulvOrigin.ItemSettings.HideSelection = false;
                    }
                }
            }
        }
        /// <summary>
        /// Event of object
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">Event genered</param>
        private void btnBack_Click(object sender, EventArgs e)
        {
            // Returns each selected chosen item to the end of ulvOrigin, selects it there, and
            // selects the item that follows it in ulvResult.
            if (ulvResult.Items.Count > 0 && ulvResult.SelectedItems.Count > 0)
            {
                var items = new List<UltraListViewItem>();
                foreach (UltraListViewItem item in ulvResult.SelectedItems)
                {
                    items.Add(item);
                }
                foreach (UltraListViewItem item in items)
                {
                    // Delete the item from list
                    int index = item.Index;
                    // The same item object is removed from ulvResult and appended to ulvOrigin,
                    // keeping its key for the lookup below.
                    ulvResult.Items.RemoveAt(index);

                    //insert the item in its position
                    this.InsertItem(item);

                    // The returned item becomes the only selection and the active item in
                    // ulvOrigin.
                    ulvOrigin.SelectedItems.Clear();
                    ulvOrigin.SelectedItems.Add(ulvOrigin.Items[item.Key]);
                    ulvOrigin.ItemSettings.HideSelection = false;

                    ulvOrigin.ActiveItem = ulvOrigin.Items[item.Key];
                    ulvOrigin.Refresh();

                    // After removal, the next item sits at the old index; nothing is selected when
                    // the removed item was last.
                    if (index < ulvResult.Items.Count)
                    {
                        UltraListViewItem obj1 = (UltraListViewItem)ulvResult.Items.GetItem(index);
                        ulvResult.SelectedItems.Clear();
                        ulvResult.SelectedItems.Add(obj1);
                        ulvResult.ItemSettings.HideSelection = false;
                    }
                }
            }

        }
        /// <summary>
        /// Event of object
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">Event genered</param>
        private void btnGoAll_Click(object sender, EventArgs e)
        {
            // Moves every available item to the end of ulvResult; items whose Id is already there
            // are replaced by fillControl.
            if (ulvOrigin.Items.Count > 0)
            {
                CollaborationCollection list = new CollaborationCollection();
                foreach (UltraListViewItem item in ulvOrigin.Items)
                {
                    list.Add((PrireNor.PM.BusinessEntities.BPMN20.Collaboration)item.Tag);
                }
                ulvOrigin.Items.Clear();
                // Index 0 selects the first item of ulvResult, which is an earlier chosen item if
                // the list was not empty.
                this.fillControl(list, ulvResult, 0);
                this.deleteEqualsElements(ulvOrigin, ulvResult);
            }
        }
        /// <summary>
        /// Event of object
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">Event genered</param>
        private void btnBackAll_Click(object sender, EventArgs e)
        {
            // Unlike btnBack, which appends, this restores ulvOrigin to the order of _diagrams and
            // empties the chosen list; with _diagrams null ulvOrigin stays empty.
            ulvOrigin.Items.Clear();
            ulvResult.Items.Clear();
            this.fillControl(_diagrams, ulvOrigin, 0);
        }
        /// <summary>
        /// Event of object
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">Event genered</param>
        private void btnUp_Click(object sender, EventArgs e)
        {
            if (ulvResult.Items.Count > 0 && ulvResult.SelectedItems.Count > 0)
            {
                // The order is changed in a collection copy and then rebuilt into ulvResult,
                // because fillControl creates new items from the collection.
                CollaborationCollection list = new CollaborationCollection();
                // fill a list with diagrams
                foreach (UltraListViewItem item in ulvResult.Items)
                {
                    list.Add((PrireNor.PM.BusinessEntities.BPMN20.Collaboration)item.Tag);
                }
                // Get selected items 
                var items = new List<UltraListViewItem>();
                foreach (UltraListViewItem item in ulvResult.SelectedItems)
                {
                    items.Add(item);
                }
                // The selection is cleared now and restored after the rebuild by key, since the
                // old item objects are no longer in the control then.
                ulvResult.SelectedItems.Clear();

                // Change the order in selected items
                foreach (UltraListViewItem item in items)
                {
                    // Indexes come from ulvResult, which is unchanged until the loop ends, so each
                    // is the position before any move; with A, B, C, D and B, C selected in that
                    // order, B goes to 0 giving B, A, C, D, then C at 2 goes to 1 giving B, C, A,
                    // D.
                    int index = item.Index;
                    // An item already at the top stops the whole loop, so with A and C selected
                    // nothing moves.
                    if (index <= 0)
                        break;
                    list.RemoveAt(index);
                    list.Insert(index - 1,(PrireNor.PM.BusinessEntities.BPMN20.Collaboration) item.Tag);
                }
                // insert the items in control
                ulvResult.Items.Clear();
                // list.Count + 1 is out of range, so fillControl selects nothing and the loop
                // below restores the user's selection.
                this.fillControl(list, ulvResult, list.Count + 1);
                // select the items
                foreach (UltraListViewItem item in items)
                {
                    // Items are found by key because the rebuild replaced every item object in
                    // ulvResult.
                    if (ulvResult.Items.Exists(item.Key))
                    {
                        UltraListViewItem i = ulvResult.Items[item.Key];
                        if (i != null)
                            ulvResult.SelectedItems.Add(i);
                    }
                }
                ulvResult.ItemSettings.HideSelection = false;
                ulvResult.Refresh();
            }
        }
        /// <summary>
        /// Event of object
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">Event genered</param>
        private void btnDown_Click(object sender, EventArgs e)
        {
            if (ulvResult.Items.Count > 0 && ulvResult.SelectedItems.Count > 0)
            {
                CollaborationCollection list = new CollaborationCollection();
                // fill a list with diagrams
                foreach (UltraListViewItem item in ulvResult.Items)
                {
                    list.Add((PrireNor.PM.BusinessEntities.BPMN20.Collaboration)item.Tag);
                }
                // Get selected items 
                var items = new List<UltraListViewItem>();
                foreach (UltraListViewItem item in ulvResult.SelectedItems)
                {
                    items.Add(item);
                }

                ulvResult.SelectedItems.Clear();
                // Walks the selection from its last entry so the lower items move first; with A,
                // B, C, D and B, C selected, C at 2 goes to 3 giving A, B, D, C, then B at 1 goes
                // to 2 giving A, D, B, C.
                int iLIstItem;
                // Change the order in selected items
                for (iLIstItem = items.Count - 1; iLIstItem >= 0; iLIstItem--)
                {
                    int index = items[iLIstItem].Index;
                    // Items.Count is unchanged during the loop, so the last index is fixed; an
                    // item at the bottom is not moved.
                    if (index >= 0 && index != ulvResult.Items.Count - 1)
                    {
                        list.RemoveAt(index);
                        list.Insert(index + 1, (PrireNor.PM.BusinessEntities.BPMN20.Collaboration)items[iLIstItem].Tag);
                    }
                    // Reaching the bottom item stops the loop, so with D last and taken first, no
                    // other selected item moves.
                    if (index == ulvResult.Items.Count - 1)
                    {
                        break;
                    }
                }
                // insert the items in control
                ulvResult.Items.Clear();
                // As in btnUp_Click, the out of range index skips fillControl's selection so the
                // selection can be restored by key.
                this.fillControl(list, ulvResult, list.Count + 1);
                // select the items
                foreach (UltraListViewItem item in items)
                {
                    if (ulvResult.Items.Exists(item.Key))
                    {
                        UltraListViewItem i = ulvResult.Items[item.Key];
                        if (i != null)
                            ulvResult.SelectedItems.Add(i);
                    }
                }
                ulvResult.ItemSettings.HideSelection = false;
                ulvResult.Refresh();
            }
        }

        #endregion
    }
}
