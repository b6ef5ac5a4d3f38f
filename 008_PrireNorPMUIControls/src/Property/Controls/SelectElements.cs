/*
 * Lets the user pick and order a subset of process-diagram elements. A source pane has two tabs:
 * every element in traversal order, or only tasks and subprocesses. A result pane's order is
 * mirrored into the Elements list of the assigned ProcessDocSettings. AllElements sorts the input
 * and fills the all-elements list, and Settings should be assigned afterwards, since it fills the
 * result pane from its Elements and strips those entries from both source lists. The move, up,
 * down and sort handlers all write through to settings.Elements, and fillControl is the shared
 * path that filters element kinds, builds rows keyed by element Id and sets the initial selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.BPMN20;
using Infragistics.Win.UltraWinListView;
using PrireNor.PM.BusinessLogic;
using PrireNor.PM.UI.Controls.Property.Logic;
using Infragistics.Win.UltraWinGrid;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.Resources.General;
using PrireNor.PM.BusinessLogic.Util;
using DevComponents.Tree;
using DevComponents.DotNetBar;
using Infragistics.Win.UltraWinTree;
using DevComponents.DotNetBar.Controls;


namespace PrireNor.PM.UI.Controls.Property.Controls
{
    public partial class SelectElements : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Every element handed in through AllElements, in caller order; it is also the reference
        /// set passed to the traversal sort.
        /// </summary>
        private List<GraphicalElementBase> allElements = new List<GraphicalElementBase>();
        /// <summary>
        /// AllElements in traversal order; null until AllElements is assigned, which GetTasks and
        /// GetPositionInSortedElements check for, and the order Sort and Back-all restore from.
        /// </summary>
        private List<GraphicalElementBase> sortedElements;
        private List<GraphicalElementBase> listElements = new List<GraphicalElementBase>();
        /// <summary>
        /// Target of every move; the handlers keep its Elements list in the same order as the rows
        /// of ulvResult, which the up and down handlers rely on when they move entries by row
        /// index.
        /// </summary>
        private ProcessDocSettings settings;
        /// <summary>
        /// Source list for Go and Go-all: ulvOrigin or ulTasks, switched by the tab handler.
        /// </summary>
        private UltraListView activeListView;

        public SelectElements()
        {
            InitializeComponent();
            this.activeListView = this.ulvOrigin;
            // The designer leaves index 1 (tasks) selected; this shows the all-elements tab so the
            // visible list matches activeListView.
            this.tabControl.SelectedTab = tabControl.Tabs[0];
        }

        /// <summary>
        /// Clear List elements
        /// </summary>
        public void ClearListElements()
        {
            // Empties only the two source lists; sortedElements is kept, so Back-all or a tab
            // switch can rebuild them.
            this.ulvOrigin.Items.Clear();
            ulTasks.Items.Clear();
        }

        public void ClearSelectedElements()
        {
            // Clears the result rows only; settings.Elements is left untouched.
            this.ulvResult.Items.Clear();
        }

        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public System.Drawing.Image getImage(GraphicalElementBase element)
        {
            // Image artifacts get their own picture and custom artifacts their type's image, both
            // scaled to 24 by 24; every other element uses the icon ShapeTypeUtil.Load16 returns
            // for its factory descriptor.
            if (element.ElementType == ElementType.ImageArtifact)
            {
                PrireNor.PM.BusinessEntities.BPMN20.ImageArtifact image = (PrireNor.PM.BusinessEntities.BPMN20.ImageArtifact)element;
                // An image artifact without a picture falls through to the null return, so its row
                // gets no image; fillControl skips such elements before this point.
                if (image.Picture != null)
                    return PrireNor.PM.BusinessLogic.Util.BitmapUtil.ResizeImage(image.Picture, new System.Drawing.SizeF(24, 24));
            }
            else if (element.ElementType == ElementType.CustomArtifact)
            {
                PrireNor.PM.BusinessEntities.BPMN20.CustomArtifact image = (PrireNor.PM.BusinessEntities.BPMN20.CustomArtifact)element;
                return PrireNor.PM.BusinessLogic.Util.BitmapUtil.ResizeImage(image.CustomArtifactType.Image, new System.Drawing.SizeF(24, 24));
            }
            else
            {
                ElementDescriptor info = ElementFactory.GetElementFactory().GetElementType(element);
                return PrireNor.PM.Resources.General.ShapeTypeUtil.Load16(info);
            }

            return null;
        }

        /// <summary>
        /// Sort as the Traversal
        /// </summary>
        private List<GraphicalElementBase> SortElements(List<GraphicalElementBase> elements)
        {
            PrireNor.PM.UI.Controls.Property.Logic.SortElements sortElements = new PrireNor.PM.UI.Controls.Property.Logic.SortElements();
            // Delegates to SortElementsByPath, giving it the full element set alongside the list
            // to order.
            return sortElements.SortElementsByPath(this.allElements, elements);
        }

        /// <summary>
        /// Filter elements
        /// </summary>
        private List<GraphicalElementBase> getValidatedElements()
        {
            // Keeps flow nodes, sequence flows, data objects, message flows, group artifacts and
            // data store references, in allElements order.
            List<GraphicalElementBase> list = new List<GraphicalElementBase>();
            foreach (GraphicalElementBase element in allElements)
            {
                if (element is FlowNode ||
                    element.ElementType == ElementType.SequenceFlow ||
                    element.ElementType == ElementType.DataObject ||
                    element.ElementType == ElementType.MessageFlow
                    )
                {
                    list.Add(element);
                }
                else if (element is Artifact && element.ElementType == ElementType.Group)
                {
                    list.Add(element);
                }
                else if (element.ElementType == ElementType.DataStoreReference)
                {
                    list.Add(element);
                }
            }
            return list;
        }

        /// <summary>
        /// Delete equals elements
        /// </summary>
        private void deleteEqualsElements(UltraListView a, UltraListView b)
        {
            // Removes from list a every row whose element Id also appears in list b. Example: a
            // holds ids 1,2,3 and b holds 2, so a is rebuilt with 1 and 3 in their old order.
            List<GraphicalElementBase> list = new List<GraphicalElementBase>();

            foreach (UltraListViewItem itemOrigin in a.Items)
            {
                bool exits = false;
                foreach (UltraListViewItem itemResult in b.Items)
                {
                    // Ids are compared as text, one pass over b for each row of a.
                    string idResult = ((GraphicalElementBase)itemResult.Tag).Id.ToString();
                    string idOrigin = ((GraphicalElementBase)itemOrigin.Tag).Id.ToString();

                    if (idResult.CompareTo(idOrigin) == 0)
                    {
                        exits = true;
                        break;
                    }
                }

                if (!exits)
                {
                    list.Add((GraphicalElementBase)itemOrigin.Tag);
                }
            }

            // a is rebuilt through fillControl rather than edited in place, so its first row ends
            // up selected.
            a.Items.Clear();
            if (list.Count > 0)
            {
                fillControl(list, a, 0);
            }
        }

        /// <summary>
        /// Fills the control.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <param name="control">The control.</param>
        private void fillControl(List<GraphicalElementBase> list, UltraListView control, int select)
        {
            // A null list or control does nothing, which lets callers pass sortedElements before
            // AllElements has been set.
            if (list != null && control != null)
            {
                foreach (GraphicalElementBase element in list)
                {
                    // Accepted kinds are those kept by getValidatedElements plus any
                    // PrireNorArtifact; everything else gets no row.
                    if (element is FlowNode ||
                        element.ElementType == ElementType.SequenceFlow ||
                        element.ElementType == ElementType.DataObject ||
                        element.ElementType == ElementType.MessageFlow ||
                        element.ElementType == ElementType.Group ||
                        element.ElementType == ElementType.DataStoreReference ||
                        element is PrireNorArtifact
                        )
                    {
                        if (element.ElementType == ElementType.ImageArtifact)
                        {
                            PrireNor.PM.BusinessEntities.BPMN20.ImageArtifact image = (PrireNor.PM.BusinessEntities.BPMN20.ImageArtifact)element;
                            // An image artifact with no picture gets no row.
                            if (image.Picture == null)
                                continue;
                        }

                        string displayName = "";
                        displayName = element.DisplayName;
                        // A data store reference shows the name of the data store it points to
                        // when there is one.
                        if ((element.ElementType == ElementType.DataStoreReference) && ((DataStoreReference)element).DataStore != null)
                            displayName = ((DataStoreReference)element).DataStore.DisplayName;
                        // Line breaks become spaces so a multi-line name stays on one row.
                        if (displayName != null)
                            displayName = displayName.Replace("\n", " ");
                        UltraListViewItem item = new UltraListViewItem(element.Id.ToString());
                        // The key is the element Id text, the same key the move handlers,
                        // DeleteItem and the reselect loops look rows up by.
                        item.Key = element.Id.ToString();
                        item.Value = displayName;
                        item.Appearance.Image = getImage(element);
                        item.Tag = element;
                        // A row with the same key is removed first, so a duplicate element moves
                        // to the end with its newest data instead of raising on a duplicate key.
                        if (control.Items.Exists(item.Key))
                        {
                            control.Items.Remove(control.Items[item.Key]);
                        }
                        control.Items.Add(item);
                    }
                }

                // select counts rows in the control, and a value at or past the row count selects
                // nothing. Example: with 5 rows, 0 selects the first row and 6 selects none.
                if (control.Items.Count > 0 && select < control.Items.Count)
                {
                    UltraListViewItem item = (UltraListViewItem)control.Items.GetItem(select);
                    control.SelectedItems.Clear();
                    control.SelectedItems.Add(item);
                    control.ItemSettings.HideSelection = false;
                    control.ActiveItem = item;
                    control.Refresh();
                }
            }
        }

        private void btnUp_Click(object sender, EventArgs e)
        {
            // Moves each selected result row up one place in both settings.Elements and a working
            // copy of the result order, then rebuilds the list and reselects the moved rows.
            if (this.ulvResult.Items.Count > 0 && this.ulvResult.SelectedItems.Count > 0)
            {
                List<GraphicalElementBase> elements = new List<GraphicalElementBase>();
                foreach (UltraListViewItem item in this.ulvResult.Items)
                {
                    elements.Add((GraphicalElementBase)item.Tag);
                }

                List<UltraListViewItem> items = new List<UltraListViewItem>();
                foreach (UltraListViewItem item in this.ulvResult.SelectedItems)
                {
                    items.Add(item);
                }
                // Ascending order lets a block of adjacent rows move together. Example: rows
                // a,b,c,d with c and d selected: c at index 2 goes to 1 giving a,c,b,d, then d at
                // index 3 goes to 2 giving a,c,d,b.
                items = this.SortByIndex(items);

                this.ulvResult.SelectedItems.Clear();
                foreach (UltraListViewItem item in items)
                {
                    // Index is read from the list view, which is not touched until the rebuild, so
                    // it is the row's original position.
                    int index = item.Index;
                    // If the topmost selected row is already first, nothing moves at all.
                    if (index <= 0)
                        break;

                    GraphicalElementBase tmp = (GraphicalElementBase)this.settings.Elements[index];
                    this.settings.Elements.RemoveAt(index);
                    this.settings.Elements.Insert(index - 1, (IGraphicalElement)tmp);

                    elements.RemoveAt(index);
                    elements.Insert(index - 1, (GraphicalElementBase)item.Tag);
                }

                this.ulvResult.Items.Clear();
                // A select value past the row count makes fillControl select nothing, so the loop
                // below can restore the earlier selection by key.
                this.fillControl(elements, this.ulvResult, elements.Count + 1);
                foreach (UltraListViewItem item in items)
                {
                    if (this.ulvResult.Items.Exists(item.Key))
                    {
                        UltraListViewItem selectedItem = this.ulvResult.Items[item.Key];
                        if (selectedItem != null)
                        {
                            this.ulvResult.SelectedItems.Add(selectedItem);
                        }
                    }
                }
                this.ulvResult.ItemSettings.HideSelection = false;
                this.ulvResult.Refresh();
            }
        }

        private void btnDown_Click(object sender, EventArgs e)
        {
            // Mirror of the up handler: each selected result row moves one place down in
            // settings.Elements and in the working order.
            if (this.ulvResult.Items.Count > 0 && this.ulvResult.SelectedItems.Count > 0)
            {
                List<GraphicalElementBase> elements = new List<GraphicalElementBase>();
                foreach (UltraListViewItem item in this.ulvResult.Items)
                {
                    elements.Add((GraphicalElementBase)item.Tag);
                }

                List<UltraListViewItem> items = new List<UltraListViewItem>();
                foreach (UltraListViewItem item in this.ulvResult.SelectedItems)
                {
                    items.Add(item);
                }
                items = this.SortByIndex(items);

                this.ulvResult.SelectedItems.Clear();
                // Walking from the last selected row keeps a block together. Example: a,b,c,d with
                // b and c selected: c at 2 goes to 3 giving a,b,d,c, then b at 1 goes to 2 giving
                // a,d,b,c.
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    int index = items[i].Index;
                    if (index >= 0 && index != this.ulvResult.Items.Count - 1)
                    {
                        GraphicalElementBase tmp = (GraphicalElementBase)this.settings.Elements[index];
                        this.settings.Elements.RemoveAt(index);
                        this.settings.Elements.Insert(index + 1, (IGraphicalElement)tmp);

                        elements.RemoveAt(index);
                        elements.Insert(index + 1, (GraphicalElementBase)items[i].Tag);
                    }

                    // When the bottom-most selected row is already last, nothing moves at all.
                    if (index == this.ulvResult.Items.Count - 1)
                        break;
                }
                
                this.ulvResult.Items.Clear();
                this.fillControl(elements, this.ulvResult, elements.Count + 1);
                foreach (UltraListViewItem item in items)
                {
                    if (this.ulvResult.Items.Exists(item.Key))
                    {
                        UltraListViewItem selectedItem = this.ulvResult.Items[item.Key];
                        if (selectedItem != null)
                        {
                            this.ulvResult.SelectedItems.Add(selectedItem);
                        }
                    }
                }
                this.ulvResult.ItemSettings.HideSelection = false;
                this.ulvResult.Refresh();
            }
        }

        private void btnGo_Click(object sender, EventArgs e)
        {
            // Moves each selected row of the active source list to the end of the result, adding
            // its element to settings.Elements once.
            if (this.activeListView.Items.Count > 0 && this.activeListView.SelectedItems.Count > 0)
            {
                List<UltraListViewItem> items = new List<UltraListViewItem>();
                foreach (UltraListViewItem item in this.activeListView.SelectedItems)
                {
                    items.Add(item);
                }

                foreach (UltraListViewItem item in items)
                {
                    // The index is captured before removal so the row that slides into this place
                    // can be selected afterwards.
                    int index = item.Index;
                    // Removal goes through both source lists, so an item picked on the tasks tab
                    // also leaves the all-elements list.
                    this.DeleteItem(item.Key);                    
                    this.ulvResult.Items.Add(item);
                    this.ulvResult.SelectedItems.Clear();
                    this.ulvResult.SelectedItems.Add(item);
                    this.ulvResult.ItemSettings.HideSelection = false;
                    this.ulvResult.ActiveItem = item;
                    this.ulvResult.Refresh();
                    if (!this.settings.Elements.Contains((IGraphicalElement)item.Tag))
                    {
                        this.settings.Elements.Add((IGraphicalElement)item.Tag);
                    }

                    // Selecting the row that now sits at the old index lets repeated clicks walk
                    // down the source list; when the last row was moved, nothing is selected.
                    if (index < this.activeListView.Items.Count)
                    {
                        UltraListViewItem temp = (UltraListViewItem)this.activeListView.Items.GetItem(index);
                        this.activeListView.SelectedItems.Clear();
                        this.activeListView.SelectedItems.Add(temp);                        
                        this.activeListView.ItemSettings.HideSelection = false;
                    }
                }
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // Returns each selected result row to the all-elements list at its traversal position
            // and drops its element from settings.Elements.
            if (this.ulvResult.Items.Count > 0 && this.ulvResult.SelectedItems.Count > 0)
            {
                List<UltraListViewItem> items = new List<UltraListViewItem>();
                foreach (UltraListViewItem item in this.ulvResult.SelectedItems)
                {
                    items.Add(item);
                }

                foreach (UltraListViewItem item in items)
                {
                    int index = item.Index;
                    this.ulvResult.Items.RemoveAt(index);
                    // InsertItem also rebuilds the tasks list, so a returned task reappears there.
                    this.InsertItem(item);

                    // On the tasks tab the rebuilt list holds new rows, so the returned element is
                    // looked up by key rather than by the moved item.
                    if (this.activeListView.Items.Exists(item.Key))
                    {
                        this.activeListView.SelectedItems.Clear();
                        this.activeListView.SelectedItems.Add(this.activeListView.Items[item.Key]);                    
                        this.activeListView.ItemSettings.HideSelection = false;
                        this.activeListView.ActiveItem = this.activeListView.Items[item.Key];
                        this.activeListView.Refresh();
                    }
                    
                    if (this.settings.Elements.Contains((IGraphicalElement)item.Tag))
                    {
                        this.settings.Elements.Remove((IGraphicalElement)item.Tag);
                    }

                    // Selects the result row that slid into the vacated place, if any, so repeated
                    // clicks keep removing downward.
                    if (index < this.ulvResult.Items.Count)
                    {
                        UltraListViewItem temp = (UltraListViewItem)this.ulvResult.Items.GetItem(index);
                        this.ulvResult.SelectedItems.Clear();
                        this.ulvResult.SelectedItems.Add(temp);                        
                        this.ulvResult.ItemSettings.HideSelection = false;
                    }
                }


            }


        }

        private void btnGoAll_Click(object sender, EventArgs e)
        {
            // Moves every row of the active source list to the result, appending elements not
            // already in settings.Elements.
            if (this.activeListView.Items.Count > 0)
            {
                List<GraphicalElementBase> elementList = new List<GraphicalElementBase>();
                foreach (UltraListViewItem item in this.activeListView.Items)
                {
                    elementList.Add((GraphicalElementBase)item.Tag);

                    if (!this.settings.Elements.Contains((IGraphicalElement)item.Tag))
                    {
                        this.settings.Elements.Add((IGraphicalElement)item.Tag);
                    }
                }
                this.activeListView.Items.Clear();
                // Rows whose key already exists in the result are replaced by the incoming ones
                // and move to the end.
                this.fillControl(elementList, this.ulvResult, 0);

                // Both source lists are stripped of result elements, so moving all tasks also
                // removes them from the all-elements list.
                this.deleteEqualsElements(ulTasks, ulvResult);
                this.deleteEqualsElements(ulvOrigin, ulvResult);
            }
        }

        private void btnBackAll_Click(object sender, EventArgs e)
        {
            // Resets to the initial state: nothing chosen, both source lists rebuilt from
            // sortedElements in traversal order.
            this.ulvOrigin.Items.Clear();
            this.ulvResult.Items.Clear();
            this.settings.Elements.Clear();

            ulTasks.Items.Clear();
            fillControl(GetTasks(), ulTasks, 0);
            deleteEqualsElements(ulTasks, ulvResult);
            this.fillControl(sortedElements, this.ulvOrigin, 0);
        }

        private void btnSort_Click(object sender, EventArgs e)
        {
            // Rebuilds the result in traversal order by keeping each element of sortedElements
            // that currently has a result row; settings.Elements is replaced with the same order.
            // A result element missing from sortedElements is dropped from both.
            List<GraphicalElementBase> elementList = new List<GraphicalElementBase>();
            foreach (GraphicalElementBase element in this.sortedElements)
            {
                bool existsInResult = this.ExitsElementInResultList(element);
                if (existsInResult)
                {
                    elementList.Add(element);
                }                
            }


            this.settings.Elements.Clear();
            foreach (GraphicalElementBase element in elementList)
            {
                this.settings.Elements.Add((IGraphicalElement)element);
            }

            this.ulvResult.Items.Clear();
            this.fillControl(elementList, this.ulvResult, 0);
        }

        private bool ExitsElementInResultList(GraphicalElementBase element)
        {
            // Linear scan comparing element Ids; rows whose Tag is not a GraphicalElementBase are
            // ignored.
            foreach (UltraListViewItem itemResult in this.ulvResult.Items)
            {
                GraphicalElementBase elementApplied;
                if (itemResult.Tag is GraphicalElementBase)
                {
                    elementApplied = (GraphicalElementBase)itemResult.Tag;
                    if (elementApplied.Id.CompareTo(element.Id) == 0)
                    {
                        return true;
                    }
                }                
            }
            return false;
        }

        private int GetPositionInSortedElements(GraphicalElementBase element)
        {
            if (this.sortedElements != null)
            {
                // Returns the element's index in the traversal order by Id, or -1 when it is
                // absent or sortedElements is null.
                for (int position = 0; position < this.sortedElements.Count; position++)
                {
                    if (this.sortedElements[position].Id.CompareTo(element.Id) == 0)
                        return position;
                }
            }
            return -1;
        }

        private int GetPositionForBackElement(GraphicalElementBase element)
        {
            // Walks the all-elements list in display order and returns the index of the first row
            // whose traversal position is greater than the element's; otherwise the position just
            // after the last row. Example: rows at traversal positions 0, 2, 5 and element at 3
            // give 2; an empty list gives 0.
            int positionForBack = 0;
            if (element != null)
            {
                int positionInSortedElements = this.GetPositionInSortedElements(element);
                int positionInOrigin = -1;
                foreach (UltraListViewItem item in this.ulvOrigin.Items)
                {
                    if (item.Tag is GraphicalElementBase)
                    {
                        GraphicalElementBase elementOrigin = (GraphicalElementBase)item.Tag;
                        positionInOrigin = this.GetPositionInSortedElements(elementOrigin);

                        // A row not found in sortedElements has position -1, so it never stops the
                        // scan and the position advances past it.
                        if (positionInOrigin > positionInSortedElements)
                        {
                            return item.Index;
                        }
                        else
                        {
                            positionForBack = item.Index + 1;
                        }
                    }                    
                }                
            }
            return positionForBack;
        }

        private List<UltraListViewItem> SortByIndex(List<UltraListViewItem> items)
        {
            // Bubble sort in place by current row index, ascending; the same list instance is
            // returned.
            int N = items.Count;
            for (int i = 1; i < N; i++)
                for (int j = N - 1; j >= i; j--)
                    if (items[j].Index < items[j - 1].Index)
                    {
                        // Swap
                        UltraListViewItem tmp = items[j];
                        items[j] = items[j - 1];
                        items[j - 1] = tmp;
                    }
            return items;
        }

        private List<GraphicalElementBase> GetTasks()
        {
            // Tasks and subprocesses in traversal order; empty when AllElements has not been set.
            List<GraphicalElementBase> tasks = new List<GraphicalElementBase>();
            if (this.sortedElements != null)
            {
                foreach (GraphicalElementBase element in this.sortedElements)
                {
                    if (element is PrireNor.PM.BusinessEntities.BPMN20.Task || element is SubProcess)
                    {
                        tasks.Add(element);
                    }
                }
            }
            return tasks;
        }

        private void tabControl1_SelectedTabChanged(object sender, TabStripTabChangedEventArgs e)
        {
            // Tab items are identified by the Name strings set in the designer.
            if (e.NewTab.Name == "tiTasks")
            {
                // The tasks list is rebuilt on every switch to its tab, minus elements already
                // chosen.
                ulTasks.Items.Clear();
                fillControl(GetTasks(), ulTasks, 0);
                deleteEqualsElements(ulTasks, ulvResult);
                // Clearing the hidden list's selection keeps Go from acting on rows the user can
                // no longer see.
                this.ulvOrigin.SelectedItems.Clear();
                this.activeListView = this.ulTasks;
            }
            else if (e.NewTab.Name == "tiAllElements")
            {
                this.ulTasks.SelectedItems.Clear();
                this.activeListView = this.ulvOrigin;
            }
        }

        private void DeleteItem(string key)
        {
            // Removes the keyed row from each source list that holds it; a key found in neither
            // does nothing.
            if (this.ulvOrigin.Items.Exists(key))
            {
                UltraListViewItem tmp = this.ulvOrigin.Items[key];
                this.ulvOrigin.Items.Remove(tmp);
            }

            if (this.ulTasks.Items.Exists(key))
            {
                UltraListViewItem tmp = this.ulTasks.Items[key];
                this.ulTasks.Items.Remove(tmp);
            }
        }

        private void InsertItem(UltraListViewItem item)
        {
            // The computed position never exceeds the current row count, since it is at most the
            // index of the last row plus one.
            int position = this.GetPositionForBackElement((GraphicalElementBase)item.Tag);
            if (this.ulvOrigin.Items.Count >= position)
            {
                this.ulvOrigin.Items.Insert(position, item);
            }
            else
            {
                this.ulvOrigin.Items.Insert(this.ulvOrigin.Items.Count - 1, item);
            }

            // The tasks list is rebuilt rather than patched, so it reflects the returned element
            // and excludes the ones still chosen.
            ulTasks.Items.Clear();
            fillControl(GetTasks(), ulTasks, 0);
            deleteEqualsElements(ulTasks, ulvResult);
        }


        #region Properties

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<GraphicalElementBase> AllElements
        {
            get { return allElements; }
            set
            {
                // Null is ignored and leaves the current elements in place.
                if (value != null)
                {
                    this.allElements = value;
                    // The result pane is not touched here, so elements already chosen also appear
                    // in ulvOrigin until Settings is assigned or they are moved.
                    this.sortedElements = SortElements(this.allElements);
                    this.listElements = this.sortedElements;
                    this.ulvOrigin.Items.Clear();
                    fillControl(this.sortedElements, this.ulvOrigin, 0);
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ProcessDocSettings Settings
        {
            get { return this.settings; }
            set
            {
                // Null is ignored; otherwise the settings object is shared, not copied, and every
                // button edits its Elements list directly.
                if (value != null)
                {
                    this.settings = value;
                    List<GraphicalElementBase> tmp = new List<GraphicalElementBase>();
                    foreach (IGraphicalElement element in this.settings.Elements)
                    {
                        // Each entry must be a GraphicalElementBase or the cast throws.
                        tmp.Add((GraphicalElementBase)element);
                    }
                    // The result is not cleared first; rows with keys already present are replaced
                    // and moved to the end.
                    fillControl(tmp, ulvResult, 0);
                    // Relies on AllElements having filled ulvOrigin already, so chosen elements
                    // are removed from the source list.
                    deleteEqualsElements(this.ulvOrigin, this.ulvResult);

                    ulTasks.Items.Clear();
                    fillControl(GetTasks(), ulTasks, 0);
                    deleteEqualsElements(ulTasks, ulvResult);
                }
            }
        }
        #endregion


    }
}
