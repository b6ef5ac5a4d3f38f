/*
 * Each HelpForm sits borderless inside its own TabPage, whose Tag points back to the form, and its
 * Save and Close delegates are kept in two dictionaries keyed by that page. Every change to the
 * tabs or the selection ends in UpdateButtons. Save shows only for a page with a save delegate,
 * and Close is enabled only while a page is selected. Closing removes the page from both
 * dictionaries before disposing it, so no delegate outlives its tab.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PrireNor.PM.UI.Controls.Common.Wizard
{
    /// <summary>
    /// Shows help forms as tabs of one container window. A form shown again with the same type and
    /// object id selects its tab instead of opening a second one. Save and Close under the tabs act on
    /// the selected form and call the handlers it was added with; closing the last tab closes the
    /// parent form when CloseParentForm is set.
    /// </summary>
    public class CtrlFormContainer : UserControl
    {
        private readonly TabControl _tabs = new TabControl();
        private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel();
        private readonly Button _btnSave = new Button();
        private readonly Button _btnClose = new Button();
        /// <summary>
        /// A page is entered here only when a non-null save delegate was passed. UpdateButtons
        /// reads this to decide whether Save is visible.
        /// </summary>
        private readonly Dictionary<TabPage, EventHandler> _saveHandlers = new Dictionary<TabPage, EventHandler>();
        private readonly Dictionary<TabPage, EventHandler> _closeHandlers = new Dictionary<TabPage, EventHandler>();

        public CtrlFormContainer()
        {
            _tabs.Dock = DockStyle.Fill;
            _buttons.Dock = DockStyle.Bottom;
            _buttons.FlowDirection = FlowDirection.RightToLeft;
            _buttons.Height = 32;
            _btnSave.Text = "Save";
            _btnClose.Text = "Close";
            _btnSave.Click += (s, e) => this.SaveSelected();
            _btnClose.Click += (s, e) => this.CloseSelected();
            // With RightToLeft flow, the first control added takes the right edge, so Close ends
            // up at the right with Save to its left.
            _buttons.Controls.Add(_btnClose);
            _buttons.Controls.Add(_btnSave);
            this.Controls.Add(_tabs);
            this.Controls.Add(_buttons);
            // Each new selection can have a different set of handlers, so the buttons are
            // recomputed.
            _tabs.SelectedIndexChanged += (s, e) => this.UpdateButtons();
            this.UpdateButtons();
        }

        /// <summary>
        /// Whether closing the last tab closes the window that holds this container.
        /// </summary>
        public bool CloseParentForm { get; set; }

        public void AddForm(HelpForm oForm)
        {
            this.AddForm(oForm, null, null);
        }

        public void AddForm(HelpForm oForm, EventHandler dSave, EventHandler dClose)
        {
            foreach (TabPage page in _tabs.TabPages)
            {
                HelpForm shown = page.Tag as HelpForm;
                // Match on exact runtime type plus object id. For example, forms of one type with
                // ids 1 and 2 get two tabs, while a second form with id 1 only reselects the first
                // tab and is never added or shown.
                if (shown != null && shown.GetType() == oForm.GetType() && shown.HelpFormObjectId == oForm.HelpFormObjectId)
                {
                    _tabs.SelectedTab = page;
                    return;
                }
            }

            TabPage tab = new TabPage(oForm.Text);
            tab.Tag = oForm;
            // A form must stop being top-level before it can be added as a child control of the
            // page.
            oForm.TopLevel = false;
            oForm.FormBorderStyle = FormBorderStyle.None;
            oForm.Dock = DockStyle.Fill;
            tab.Controls.Add(oForm);
            if (dSave != null) _saveHandlers[tab] = dSave;
            if (dClose != null) _closeHandlers[tab] = dClose;
            _tabs.TabPages.Add(tab);
            _tabs.SelectedTab = tab;
            oForm.Show();
            this.UpdateButtons();
        }

        private void SaveSelected()
        {
            TabPage tab = _tabs.SelectedTab;
            EventHandler save;
            if (tab != null && _saveHandlers.TryGetValue(tab, out save))
            {
                // The sender is the form held in the page's Tag, not the Save button.
                save(tab.Tag, EventArgs.Empty);
            }
        }

        private void CloseSelected()
        {
            TabPage tab = _tabs.SelectedTab;
            if (tab == null)
            {
                return;
            }
            EventHandler close;
            if (_closeHandlers.TryGetValue(tab, out close))
            {
                // The close delegate runs while the page and its form are still in place.
                close(tab.Tag, EventArgs.Empty);
            }
            _saveHandlers.Remove(tab);
            _closeHandlers.Remove(tab);
            _tabs.TabPages.Remove(tab);
            ((Form)tab.Tag).Close();
            tab.Dispose();
            this.UpdateButtons();

            // This check comes after the removal, so it holds only when the page just closed was
            // the last one.
            if (_tabs.TabPages.Count == 0 && this.CloseParentForm && this.ParentForm != null)
            {
                this.ParentForm.Close();
            }
        }

        private void UpdateButtons()
        {
            TabPage tab = _tabs.SelectedTab;
            _btnSave.Visible = tab != null && _saveHandlers.ContainsKey(tab);
            _btnClose.Enabled = tab != null;
        }
    }
}
