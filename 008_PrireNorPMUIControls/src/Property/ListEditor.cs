/*
 * Edits a list of strings shown in a list view. Value loads the strings as items keyed "0", "1",
 * "2"… and reads them back, converting '&' characters each way. The add button appends an item
 * with the next integer key and a unique default label, then opens it for editing. Starting an
 * edit saves the item's text in the value field, and ending an edit puts that saved text back when
 * the new text is empty or matches another item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinListView;
using PrireNor.PM.UI.Controls.Common;

using Resources = PrireNor.PM.Resources;

namespace PrireNor.PM.UI.Controls.Property {
	public partial class ListEditor : System.Windows.Forms.UserControl {
		/// <summary>
		/// Text of the item being edited, saved when editing starts so a rejected edit can be
		/// restored.
		/// </summary>
		private string value = "";
		private string name = "Item";
		private string tittle = "";
		public ListEditor() {
			InitializeComponent();
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual List<string> Value {
			// Each '&' in an item's text is doubled on the way out, so "A&B" is returned as
			// "A&&B".
			get {
				List<string> valueList = new List<string>();
				foreach (UltraListViewItem item in ulvList.Items.All) {
					valueList.Add(getString(item.Text));
				}
                return valueList;
			}
			// Items get keys 0, 1, 2… in list order, which btnAdd_Click parses as integers; a null
			// list adds nothing.
			set {
				if(value!=null) {
                    int i = 0;
					foreach (string item in value){
						ulvList.Items.Add(i.ToString(), changeString(item));
						i++;
					}
				}
			}
		}
		public string NameItem {
			get {
				return name;		
			}
			set {
				name = value;
				// Both tooltips end with the item name, e.g. the add caption followed by " Item".
				this.btnRemove.Tooltip = Resources.UI.Controls.CaptionStrings.ListEditor_RemoveTooltip + " " + this.name;
				this.btnAdd.Tooltip = Resources.UI.Controls.CaptionStrings.ListEditor_AddTooltip + " " + this.name;
			}
		}
		public string Tittle {
			get {
				return tittle;		
			}
			set {
				tittle = value;
			}
		}
		public Image ImageAddButton {
			set {
				this.btnAdd.Image = value;
			}
		}
		public Image ImageRemoveButton {
			set {
				this.btnRemove.Image = value;
			}
		}

		private void ulvList_ItemExitedEditMode(object sender, Infragistics.Win.UltraWinListView.ItemExitedEditModeEventArgs e) {
			foreach (UltraListViewItem item in this.ulvList.Items) {
				// && binds before ||, so the edit is rejected when the text is empty or another
				// key holds the same text.
				if (item.Text == e.Item.Text 
					&& item.Key != e.Item.Key  
					|| e.Item.Text == "") {
					MessageBoxPrireNor.Show(
						this, 
                        string.Format(PrireNor.PM.Resources.UI.Controls.Messages.ListEditor_NameExist, this.name),
						this.name, 
						MessageBoxButtons.OK, 
						MessageBoxIcon.Information);
					(this.ulvList.Items.GetItem(e.Item.Index) as UltraListViewItem).Value = value;
					break;
				}
			}
		}

		private void ulvList_ItemEnteringEditMode(object sender, Infragistics.Win.UltraWinListView.ItemEnteringEditModeEventArgs e) {
			value = e.Item.Text;
		}
		/// <summary>
		/// Tries name plus the number and counts upward until no item matches: with "Item 0" and
		/// "Item 1" present, getNewValue(0) returns "Item 2".
		/// </summary>
		private string getNewValue(int value){
			string newValue = this.name+ " " + value.ToString();
			bool flag = false;
			foreach (UltraListViewItem item in ulvList.Items){
				if (item.Value.ToString().CompareTo(newValue)==0){
					flag = true;
				}
			}
			if (flag){
				value++;
				return getNewValue(value);
			}
			return newValue;
		}

        protected virtual void btnAdd_Click(object sender, EventArgs e)
		{
			int index = ulvList.Items.Count;
			if (index > 0)
			{
				// The next key is one past the last item's key, so keys keep growing even after
				// middle items are removed.
				index = int.Parse(ulvList.Items[index - 1].Key) + 1;
			}
			ulvList.Items.Add(index.ToString(), getNewValue(0)).BeginEdit();
		}

        protected virtual void btnRemove_Click(object sender, EventArgs e) {
			UltraListViewSelectedItemsCollection selectedItems = this.ulvList.SelectedItems;
			// Each removal shrinks the selection, so index 0 always points at the next remaining
			// selected item.
			for (int x = selectedItems.Count; x > 0; x--) {
				this.ulvList.Items.RemoveAt(selectedItems[0].Index);
			}

			if (ulvList.Items.Count>0){
				ulvList.SelectedItems.Add(ulvList.Items[0]);
			}
			this.ulvList.ItemSettings.HideSelection = false; //we want it to use it's normal selection look
			this.ulvList.Refresh();
		}
		protected string getString(String str){
			string resultado ="";
			char[] array=str.ToCharArray();
			foreach (char c in array) {
				resultado+=c.ToString();
				if (c=='&'){
					resultado += c.ToString();
				}
			}
			return resultado;
		}
	
		/// <summary>
		/// Turns "&amp;&amp;" back into "&amp;": for "A&amp;&amp;B" the first '&amp;' is kept, the
		/// second is skipped, and the result is "A&amp;B".
		/// </summary>
		protected string changeString(String str){
			string resultado ="";
			string lastChar = "";
			char[] array=str.ToCharArray();
			foreach (char c in array) {
				if (lastChar!="&"){
					resultado+=c.ToString();
				}
				if (c=='&' && lastChar!="&"){
					lastChar=c.ToString();
				}else{
					lastChar="";
				}
			}
			return resultado;	
		}
	}
}
