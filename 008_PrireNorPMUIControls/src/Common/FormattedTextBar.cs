using System;
using DevComponents.DotNetBar;
using Infragistics.Win.Misc;
using System.Drawing;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.EventArgs;
using DevComponents.Editors;
using PrireNor.PM.BusinessEntities;
using System.Drawing.Text;
using DevComponents.DotNetBar.Ribbon;
using System.Drawing.Design;
using System.Globalization;

namespace PrireNor.PM.UI.Controls.Common
{
	/// <summary>
	/// Defines the Formatted Text Bar.
	/// </summary>
	public partial class FormattedTextBar : UserControl
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="FormattedTextBar"/> class.
		/// </summary>
		public FormattedTextBar()
		{
			//Initialize the component
			InitializeComponent();

			// Initialize combo items
			InitializeComboBoxItems();
		}

		#endregion

		#region Events

		/// <summary>
		/// The Bold Button event.
		/// </summary>
		public event EventHandler<ItemEventArgs<string>> BoldButtonClick;

		/// <summary>
		/// The Italic Button event.
		/// </summary>
		public event EventHandler<ItemEventArgs<string>> ItalicButtonClick;

		/// <summary>
		/// The Underline Button event.
		/// </summary>
		public event EventHandler<ItemEventArgs<string>> UnderlineButtonClick;

		/// <summary>
		/// The Strikethrough Button event.
		/// </summary>
		public event EventHandler<ItemEventArgs<string>> StrikethroughButtonClick;

		/// <summary>
		/// The Selected Font Changed event.
		/// </summary>
		public event EventHandler<ItemEventArgs<string>> SelectedFontChanged;

		/// <summary>
		/// The Selected Size Changed event.
		/// </summary>
		public event EventHandler<ItemEventArgs<int>> SelectedSizeChanged;

		/// <summary>
		/// The Bullets Button event.
		/// </summary>
		public event EventHandler<ItemEventArgs<bool>> BulletsButtonClick;

		/// <summary>
		/// The Selected Color Changed event.
		/// </summary>
		public event EventHandler<ItemEventArgs<Color>> SelectedColorChanged;

		/// <summary>
		/// The Left Button event.
		/// </summary>
		public event EventHandler LeftButtonClick;

		/// <summary>
		/// The Right Button event.
		/// </summary>
		public event EventHandler RightButtonClick;

		/// <summary>
		/// The Center Button event.
		/// </summary>
		public event EventHandler CenterButtonClick;

		/// <summary>
		/// The Decrease Indent Button event.
		/// </summary>
		public event EventHandler DecreaseIndentButtonClick;

		/// <summary>
		/// The Increase Intent Button event.
		/// </summary>
		public event EventHandler IncreaseIndentButtonClick;

		/// <summary>
		/// The Increase Font Size Button event.
		/// </summary>
		public event EventHandler IncreaseFontSizeButtonClick;

		#endregion

		#region Methods

		/// <summary>
		/// Called when the Bold Button has been clicked.
		/// </summary>
		protected virtual void OnBoldButtonClick()
		{
			if (this.BoldButtonClick != null)
			{
				// CreateItemEventArgs returns null when no font is selected, so handlers must
				// accept a null e.
				this.BoldButtonClick(this, this.CreateItemEventArgs());
			}
		}

		/// <summary>
		/// Called when the Italic Button has been clicked.
		/// </summary>
		protected virtual void OnItalicButtonClick()
		{
			if (this.ItalicButtonClick != null)
			{
				this.ItalicButtonClick(this, this.CreateItemEventArgs());
			}
		}

		/// <summary>
		/// Called when the Underline Button has been clicked.
		/// </summary>
		protected virtual void OnUnderlineButtonClick()
		{
			if (this.UnderlineButtonClick != null)
			{
				this.UnderlineButtonClick(this, this.CreateItemEventArgs());
			}
		}

		/// <summary>
		/// Called when the Strikethrough Button has been clicked.
		/// </summary>
		protected virtual void OnStrikethroughButtonClick()
		{
			if (this.StrikethroughButtonClick != null)
			{
				this.StrikethroughButtonClick(this, this.CreateItemEventArgs());
			}
		}

		/// <summary>
		/// Called when the Left Button has been clicked.
		/// </summary>
		protected virtual void OnLeftButtonClick()
		{
			if (this.LeftButtonClick != null)
			{
				// The alignment, indent and font-size events pass null as their EventArgs, so
				// handlers must not read e.
				this.LeftButtonClick(this, null);
			}
		}

		/// <summary>
		/// Called when the Right Button has been clicked.
		/// </summary>
		protected virtual void OnRightButtonClick()
		{
			if (this.RightButtonClick != null)
			{
				this.RightButtonClick(this, null);
			}
		}

		/// <summary>
		/// Called when the Center Button has been clicked.
		/// </summary>
		protected virtual void OnCenterButtonClick()
		{
			if (this.CenterButtonClick != null)
			{
				this.CenterButtonClick(this, null);
			}
		}

		/// <summary>
		/// Called when the Bullets Button has been clicked.
		/// </summary>
		protected virtual void OnBulletsButtonClick()
		{
            ItemEventArgs<bool> itemEventArgs = new ItemEventArgs<bool>();
			// This reports the button's Checked state as it stands when Click is handled.
			// UpdateBarButtons can also set that state from the host's selection.
			itemEventArgs.Item = this.btnBullets.Checked;

			if (this.BulletsButtonClick != null)
			{
				this.BulletsButtonClick(this, itemEventArgs);
			}
		}

		/// <summary>
		/// Called when the Decrease Intent Button has been clicked.
		/// </summary>
		protected virtual void OnDecreaseIndentButtonClick()
		{
			if (this.DecreaseIndentButtonClick != null)
			{
				this.DecreaseIndentButtonClick(this, null);
			}
		}

		/// <summary>
		/// Called when the Increase Intent Button has been clicked.
		/// </summary>
		protected virtual void OnIncreaseIndentButtonClick()
		{
			if (this.IncreaseIndentButtonClick != null)
			{
				this.IncreaseIndentButtonClick(this, null);
			}
		}

		/// <summary>
		/// Called when the Font Color has been changed.
		/// </summary>
		protected virtual void OnSelectedColorChanged()
		{
            ItemEventArgs<Color> itemEventArgs = new ItemEventArgs<Color>();
			itemEventArgs.Item = this.cpddFontColor.SelectedColor;

			if (this.SelectedColorChanged != null)
			{
				this.SelectedColorChanged(this, itemEventArgs);
			}
		}

		/// <summary>
		/// Called when the Selected Font or Font Family has been changed.
		/// </summary>
		protected virtual void OnSelectedFontChanged()
		{
			if (this.SelectedFontChanged != null)
			{
				this.SelectedFontChanged(this, this.CreateItemEventArgs());
			}
		}

		/// <summary>
		/// Called when the Font Size has been changed.
		/// </summary>
		protected virtual void OnSelectedSizeChanged()
		{
            ItemEventArgs<int> itemEventArgs = new ItemEventArgs<int>();
			ComboItem comboItem = this.cbiSizes.SelectedItem as ComboItem;

			// If nothing is selected, no event is raised.
			if (comboItem == null)
			{
				return;
			}

			// Every entry added in InitializeComboBoxItems is a whole number, so the conversion to
			// int does not lose a fraction.
			itemEventArgs.Item = Convert.ToInt32(comboItem.Text);

			if (this.SelectedSizeChanged != null)
			{
				this.SelectedSizeChanged(this, itemEventArgs);
			}
		}

		/// <summary>
		/// Called when the Increase Font Size Button has been clicked.
		/// </summary>
		protected virtual void OnIncreaseFontSizeButtonClick()
		{
			if (this.IncreaseFontSizeButtonClick != null)
			{
				this.IncreaseFontSizeButtonClick(this, null);
			}
		}

		/// <summary>
		/// Initializes the ComboBox items.
		/// </summary>
		private void InitializeComboBoxItems()
		{
			// Initialize Item
			this.cbiSizes.Items.Clear();

			// Add Items to ComboBox
			ComboItem item = new ComboItem();
			// The sizes go up by 1 from 8 to 12 and by 2 from 12 to 28. GetSizeFactor uses the
			// same step so that the font-size buttons land on existing entries.
			item.Text = "8";
			this.cbiSizes.Items.Add(item);
			item = new ComboItem();
			item.Text = "9";
			this.cbiSizes.Items.Add(item);
			item = new ComboItem();
			item.Text = "10";
			this.cbiSizes.Items.Add(item);
			item = new ComboItem();
			item.Text = "11";
			this.cbiSizes.Items.Add(item);
			item = new ComboItem();
			item.Text = "12";
			this.cbiSizes.Items.Add(item);
			item = new ComboItem();
			item.Text = "14";
			this.cbiSizes.Items.Add(item);
			item = new ComboItem();
			item.Text = "16";
			this.cbiSizes.Items.Add(item);
			item = new ComboItem();
			item.Text = "18";
			this.cbiSizes.Items.Add(item);
			item = new ComboItem();
			item.Text = "20";
			this.cbiSizes.Items.Add(item);
			item = new ComboItem();
			item.Text = "22";
			this.cbiSizes.Items.Add(item);
			item = new ComboItem();
			item.Text = "24";
			this.cbiSizes.Items.Add(item);
			item = new ComboItem();
			item.Text = "26";
			this.cbiSizes.Items.Add(item);
			item = new ComboItem();
			item.Text = "28";
			this.cbiSizes.Items.Add(item);

			// Select default Font and Size
			this.SelectFont("Segoe UI");
			// Selecting the defaults goes through the SelectedIndexChanged handlers. This runs in
			// the constructor, before any host can subscribe, so those notifications reach no one.
			this.SelectFontSize("8");
		}

		/// <summary>
		/// Selects a font name
		/// </summary>
		/// <param name="fontName">Font Name</param>
		private void SelectFont(string fontName)
		{
			// The font combo is a font combo, so its items are provided by the control rather than
			// added here. If no item has this name, nothing is selected.
			foreach (ComboItem fontFamilyItem in this.cbiFonts.Items)
			{
				if (fontFamilyItem.FontName == fontName)
				{
					this.cbiFonts.SelectedItem = fontFamilyItem;
					break;
				}
			}
		}

		/// <summary>
		/// Selects a Font Size
		/// </summary>
		/// <param name="fontSize">Font size</param>
		private void SelectFontSize(string fontSize)
		{
			foreach (ComboItem fontSizeItem in this.cbiSizes.Items)
			{
				// This is an exact text match. "8" matches but "8.0" or "08" does not.
				if (fontSizeItem.Text == fontSize)
				{
					this.cbiSizes.SelectedItem = fontSizeItem;
					break;
				}
			}
		}

		/// <summary>
		/// Creates the item event args parameter.
		/// </summary>
		/// <returns>Returns a ItemEventArgs instance with the selected font name.</returns>
		private ItemEventArgs<string> CreateItemEventArgs()
		{
			// Used by the bold, italic, underline, strikethrough and font-change events, so each
			// of them carries the currently selected font name.
			ComboItem comboItem = this.cbiFonts.SelectedItem as ComboItem;
			if (comboItem == null)
			{
				return null;
			}

            ItemEventArgs<string> itemEventArgs = new ItemEventArgs<string>();
			itemEventArgs.Item = comboItem.FontName;
            return itemEventArgs;
		}

		/// <summary>
		/// Gets the sizeFactor
		/// </summary>
		/// <param name="size">size to evaluate</param>
		/// <returns>size factor</returns>
		private float GetSizeFactor(float size)
		{
			float sizeFactor = 1;
			// Sizes from 12 to 28 use a step of 2. Any other size, including sizes below 12, uses
			// a step of 1.
			if (size >= 12 && size <= 28)
			{
				sizeFactor = 2;
			}

			return sizeFactor;
		}
		#endregion

		#region Events

		/// <summary>
		/// Handles the Click event of the btnBold control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnBold_Click(object sender, System.EventArgs e)
		{
			this.OnBoldButtonClick();
		}

		/// <summary>
		/// Handles the Click event of the btnItalic control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnItalic_Click(object sender, System.EventArgs e)
		{
			this.OnItalicButtonClick();
		}

		/// <summary>
		/// Handles the Click event of the btnUnderline control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnUnderline_Click(object sender, System.EventArgs e)
		{
			this.OnUnderlineButtonClick();
		}

		/// <summary>
		/// Handles the Click event of the btnStrikethrough control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnStrikethrough_Click(object sender, System.EventArgs e)
		{
			this.OnStrikethroughButtonClick();
		}

		/// <summary>
		/// Handles the Click event of the btnLeft control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnLeft_Click(object sender, System.EventArgs e)
		{
			// AutoCheckOnClick would uncheck an already-checked button when it is clicked again.
			// Setting all three here keeps exactly one alignment button checked.
			this.btnLeft.Checked = true;
			this.btnCenter.Checked = false;
			this.btnRight.Checked = false;

            this.OnLeftButtonClick();
		}

		/// <summary>
		/// Handles the Click event of the btnCenter control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnCenter_Click(object sender, System.EventArgs e)
		{
			// Keeps exactly one alignment button checked, as in btnLeft_Click.
			this.btnLeft.Checked = false;
			this.btnCenter.Checked = true;
			this.btnRight.Checked = false;

			this.OnCenterButtonClick();
		}

		/// <summary>
		/// Handles the Click event of the btnRight control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnRight_Click(object sender, System.EventArgs e)
		{
			// Keeps exactly one alignment button checked, as in btnLeft_Click.
			this.btnLeft.Checked = false;
			this.btnCenter.Checked = false;
			this.btnRight.Checked = true;

			this.OnRightButtonClick();
		}

		/// <summary>
		/// Handles the Click event of the btnBullets control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnBullets_Click(object sender, System.EventArgs e)
		{
			this.OnBulletsButtonClick();
		}

		/// <summary>
		/// Handles the Click event of the btnIncreaseIndent control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnIncreaseIndent_Click(object sender, System.EventArgs e)
		{
			this.OnIncreaseIndentButtonClick();
		}

		/// <summary>
		/// Handles the Click event of the btnDecreaseIndent control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnDecreaseIndent_Click(object sender, System.EventArgs e)
		{
			this.OnDecreaseIndentButtonClick();
		}

		/// <summary>
		/// Handles the SelectedColorChanged event of the cpddFontColor control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void cpddFontColor_SelectedColorChanged(object sender, System.EventArgs e)
		{
			this.OnSelectedColorChanged();
		}

		/// <summary>
		/// The SelectedIndexChanged event of the cbiFonts control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void cbiFonts_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.OnSelectedFontChanged();
		}

		/// <summary>
		/// The SelectedIndexChanged event of the cbiSizes control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void cbiSizes_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.OnSelectedSizeChanged();
		}

		/// <summary>
		/// Handles the IncreaseFontSize on the btnIncreaseFontSize.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnIncreaseFontSize_Click(object sender, System.EventArgs e)
		{
			ComboItem comboItem = this.cbiSizes.SelectedItem as ComboItem;
			if (comboItem == null)
			{
				return;
			}

			// The size list holds only whole numbers, so parsing with the invariant culture and
			// later formatting with ToString() give the same text, such as "14", which
			// SelectFontSize can match.
			float originalSize = float.Parse(comboItem.Text, CultureInfo.InvariantCulture);

			// The step is 1 below 12 and 2 from 12 to 28. For example, 10 goes up to 11, 14 goes
			// up to 16, and 28 goes up to 30.
			float sizeFactor = this.GetSizeFactor(originalSize);

			if (originalSize >= 8 && originalSize <= 28)
			{
				originalSize = originalSize + sizeFactor;
				// If the new size is not in the list (28 + 2 = 30 has no entry), nothing matches
				// and the selection stays as it is. The host learns of the new size only through
				// cbiSizes_SelectedIndexChanged. This method raises nothing itself.
				this.SelectFontSize(originalSize.ToString());
			}
		}

		/// <summary>
		/// Handles the DecreaseFontSize on the btnDecreaseFontSize.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnDecreaseFontSize_Click(object sender, System.EventArgs e)
		{
			ComboItem comboItem = this.cbiSizes.SelectedItem as ComboItem;
			if (comboItem == null)
			{
				return;
			}

			// Parsed with the invariant culture, the same as in btnIncreaseFontSize_Click.
			float originalSize = float.Parse(comboItem.Text, System.Globalization.CultureInfo.InvariantCulture);

			// The step size is taken from the current size before subtracting. For example, 16
			// goes down to 14 and 9 goes down to 8.
			float sizeFactor = this.GetSizeFactor(originalSize);

			if (originalSize >= 8 && originalSize <= 28)
			{
				originalSize = originalSize - sizeFactor;
                // A result below 8 (8 - 1 = 7) has no list entry, so the selection stays at 8.
                this.SelectFontSize(originalSize.ToString());
			}
		}
		#endregion

		/// <summary>
		/// Updates the bar buttons.
		/// </summary>
		/// <param name="selectionFont">Selected Font.</param>
		/// <param name="hasBullet">If selection has bullet.</param>
		/// <param name="selectionColor">Font color.</param>
		/// <param name="selectionAlignment">Text alignment.</param>
		internal void UpdateBarButtons(Font selectionFont, bool hasBullet, Color selectionColor, HorizontalAlignment selectionAlignment)
		{
			// selectionFont is dereferenced without a null check, so the caller must always pass a
			// font.
			this.btnBold.Checked = selectionFont.Bold;
			this.btnItalic.Checked = selectionFont.Italic;
			this.btnUnderline.Checked = selectionFont.Underline;
			this.btnStrikethrough.Checked = selectionFont.Strikeout;
            this.btnBullets.Checked = hasBullet;
            this.cpddFontColor.SelectedColor = selectionColor;

			// Only the three HorizontalAlignment values are handled. Any other value leaves the
			// alignment buttons unchanged.
			switch (selectionAlignment)
			{
				case HorizontalAlignment.Left:
					// Mirrors the alignment click handlers but raises no alignment event, because
					// setting Checked does not fire Click.
					this.btnLeft.Checked = true;
					this.btnCenter.Checked = false;
					this.btnRight.Checked = false;
					break;
				case HorizontalAlignment.Right:
					this.btnLeft.Checked = false;
					this.btnCenter.Checked = false;
					this.btnRight.Checked = true;
					break;
				case HorizontalAlignment.Center:
					this.btnLeft.Checked = false;
					this.btnCenter.Checked = true;
					this.btnRight.Checked = false;
					break;
			}

			// The family name must equal an item's FontName exactly. If there is no match, the
			// font combo keeps its previous selection.
			this.SelectFont(selectionFont.FontFamily.Name);
			// Size.ToString() uses the current culture. A fractional size like 10.5 matches no
			// list entry, so the size combo keeps its previous selection.
			this.SelectFontSize(selectionFont.Size.ToString());
		}

	}
}
