/*
 * Lists a List<T> as checkable entries and hands back the checked objects. Setting Items rebuilds
 * the list through showItems, which labels each entry with the value of the TextMember property
 * read by reflection. When there is no such property or its value is null, the item itself is
 * added instead. CheckedItems maps checked indices back into items, relying on showItems adding
 * exactly one entry per item in list order. A message label docked above the list shows the
 * Message text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Reflection;

namespace PrireNor.PM.UI.Controls.Common
{
    public class SelectionCheckList<T> : UserControl
    {
        /// <summary>
        /// The list assigned through Items, held by reference; entry i of clbItems stands for
        /// items[i].
        /// </summary>
        List<T> items;
        /// <summary>
        /// Property name used for entry labels; it is read only when showItems runs.
        /// </summary>
        string textMember;
        System.Windows.Forms.CheckedListBox clbItems;
        DevComponents.DotNetBar.LabelX labMessage;
        DevComponents.DotNetBar.PanelEx panMain;

        public SelectionCheckList()
        {
            initialize();
        }

        public List<T> CheckedItems
        {
            get
            {
                List<T> checkedItems = new List<T>();
                // CheckedIndices are positions in clbItems and are valid as items indices because
                // showItems adds one entry per item in order. Modifying the list after assigning
                // Items does not update the entries.
                foreach (int index in this.clbItems.CheckedIndices)
                {
                    checkedItems.Add(items[index]);
                }
                return checkedItems;
            }
        }

        public List<T> Items
        {
            get
            {
                return items;
            }
            set
            {
                // Assigning null clears the entries, and CheckedItems is then empty since nothing
                // can be checked.
                items = value;
                showItems();
            }
        }

        public string Message
        {
            get
            {
                return labMessage.Text;
            }
            set
            {
                labMessage.Text = value;
            }
        }

        public string TextMember
        {
            get
            {
                return textMember;
            }
            set
            {
                // Changing TextMember does not relabel existing entries, so set it before Items.
                textMember = value;
            }
        }

        private void initialize()
        {
            this.panMain = new DevComponents.DotNetBar.PanelEx();
            this.labMessage = new DevComponents.DotNetBar.LabelX();
            this.clbItems = new System.Windows.Forms.CheckedListBox();
            this.panMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // panMain
            // 
            this.panMain.CanvasColor = System.Drawing.SystemColors.Control;
            this.panMain.ColorScheme.DockSiteBackColorGradientAngle = 0;
            this.panMain.ColorScheme.ItemDesignTimeBorder = System.Drawing.Color.Black;
            this.panMain.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            // clbItems is added before labMessage so that the Fill-docked list takes the space
            // left under the Top-docked label.
            this.panMain.Controls.Add(this.clbItems);
            this.panMain.Controls.Add(this.labMessage);
            this.panMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panMain.Location = new System.Drawing.Point(0, 0);
            this.panMain.Name = "panMain";
            this.panMain.Padding = new System.Windows.Forms.Padding(3);
            this.panMain.Size = new System.Drawing.Size(411, 86);
            this.panMain.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panMain.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
            this.panMain.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground2;
            this.panMain.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panMain.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.panMain.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.panMain.Style.GradientAngle = 90;
            this.panMain.TabIndex = 0;
            // 
            // labMessage
            // 
            this.labMessage.AutoSize = true;
            this.labMessage.Dock = System.Windows.Forms.DockStyle.Top;
            this.labMessage.Location = new System.Drawing.Point(0, 0);
            this.labMessage.Name = "labMessage";
            this.labMessage.TabIndex = 0;
            this.labMessage.Text = string.Empty;
            // 
            // clbItems
            // 
            this.clbItems.BorderStyle = System.Windows.Forms.BorderStyle.None;
            // Entries toggle on a single click instead of needing a select and then a second
            // click.
            this.clbItems.CheckOnClick = true;
            this.clbItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.clbItems.Location = new System.Drawing.Point(0, 0);
            this.clbItems.Name = "clbItems";
            this.clbItems.TabIndex = 0;
            // 
            // SelectionCheckList
            // 
            this.Controls.Add(this.panMain);
            this.Name = "SelectionCheckList";
            this.Size = new System.Drawing.Size(220, 199);
            this.panMain.ResumeLayout(false);
            this.panMain.PerformLayout();
            this.ResumeLayout(false);
        }

        private void showItems()
        {
            // Clearing first drops any checks, so reassigning Items always starts with nothing
            // checked.
            clbItems.Items.Clear();
            if (items != null)
            {
                PropertyInfo prop = null;
                // GetProperty returns null for a name that T lacks, which falls back to adding the
                // items themselves, shown through their ToString.
                if (textMember != null && textMember != string.Empty)
                {
                    Type t = typeof(T);
                    prop = t.GetProperty(textMember);
                }
                foreach (T item in items)
                {
                    if (prop != null)
                    {
                        object val = prop.GetValue(item, null);
                        // A null property value falls back to the item itself; either way one
                        // entry per item keeps the indices aligned.
                        if (val != null)
                        {
                            clbItems.Items.Add(val);
                        }
                        else
                        {
                            clbItems.Items.Add(item);
                        }
                    }
                    else
                    {
                        clbItems.Items.Add(item);
                    }
                }
            }
        }
    }
}
