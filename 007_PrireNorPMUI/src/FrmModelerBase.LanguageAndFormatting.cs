using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PrireNor.PM.UI.Controls;
using System.Drawing;
using DevComponents.DotNetBar;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.UI
{
    /// <summary>
    /// Ribbon handlers: the common click handler and the font controls read and shown as a Formatting.
    /// </summary>
    public partial class FrmModelerBase
    {
        /// <summary>
        /// Set by ExecuteToolBarCommand: the command came from the second copy of the font controls ("...2").
        /// </summary>
        private bool _formattingFromSecondRibbon;

        /// <summary>
        /// Set while ShowFormattingInfo puts a selection's font in the font boxes: their change then runs no command.
        /// </summary>
        private bool _showingFormatting;

        /// <summary>
        /// Checks the language button of the culture (the cultures ExecuteToolBarCommand sets).
        /// </summary>
        protected virtual void ShowLanguage(string culture)
        {
            var buttons = new Dictionary<string, ButtonItem>
            {
                { "en", btnEnglishLanguageSC }, { "es", btnSpanishLanguageSC }, { "de", btnDeutschLanguageSC },
                { "fr", btnFrancaisLanguageSC }, { "pt", btnPortugueseLanguageSC }, { "ru", btnRussianLanguageSC },
                { "zh-CN", btnChineseLanguageSC }, { "nl", btnDutchLanguageSC }, { "it", btnItalianoLanguageSC },
                { "ja", btnJapaneseLanguageSC },
            };
            foreach (KeyValuePair<string, ButtonItem> entry in buttons)
            {
                entry.Value.Checked = string.Equals(entry.Key, culture, StringComparison.OrdinalIgnoreCase)
                    || (culture != null && entry.Key.Length == 2 && culture.StartsWith(entry.Key + "-", StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// The ribbon of the window.
        /// </summary>
        protected RibbonControl RibbonControl
        {
            get { return mainRibbon; }
        }

        /// <summary>
        /// Enters or leaves full-screen presentation: the ribbon is hidden and the window spans the
        /// screen, the shown diagram fits it; leaving restores the window and every diagram's zoom.
        /// </summary>
        protected virtual void TogglePresentationMode()
        {
            DiagramFlowChart flowChart = this.ActiveDiagram;
            if (!_bFullScreenMode)
            {
                if (flowChart == null)
                {
                    return;
                }
                _bFullScreenMode = true;
                Guid processId = flowChart.EditedSubProcess != null ? flowChart.EditedSubProcess.Id : flowChart.EditedDiagram.Id;
                zoomDictionary.Clear();
                zoomDictionary.Add(processId, flowChart.Zoom);
                mainRibbon.Visible = false;
                this.FormBorderStyle = FormBorderStyle.None;
                this.WindowState = FormWindowState.Normal;
                WinApi.SetWinFullScreen(this.Handle);
                var tempDictionary = new Dictionary<Guid, float>(zoomDictionary);
                OnZoomAllCharts(tempDictionary, "Fit");
            }
            else
            {
                _bFullScreenMode = false;
                mainRibbon.Visible = true;
                this.FormBorderStyle = FormBorderStyle.Sizable;
                this.WindowState = FormWindowState.Maximized;
                if (flowChart != null && zoomDictionary.Count > 0)
                {
                    OnZoomAllCharts(new Dictionary<Guid, float>(zoomDictionary), null);
                }
                zoomDictionary.Clear();
            }
        }

        /// <summary>
        /// Click/change handler of the ribbon items: runs the command named by the item.
        /// </summary>
        protected void OnToolbarElementClick(object sender, EventArgs e)
        {
            BaseItem item = sender as BaseItem;
            if (item != null && !_showingFormatting)
            {
                ExecuteToolBarCommand(item.Name, sender);
            }
        }

        /// <summary>
        /// The formatting set in the font controls of the ribbon copy the last command came from.
        /// </summary>
        protected Formatting GetFormatting()
        {
            bool second = _formattingFromSecondRibbon;
            Formatting format = new Formatting();
            format.FontName = (second ? cbFont2 : cbFont).Text;
            float size;
            if (float.TryParse((second ? cbFontSize2 : cbFontSize).Text, out size))
            {
                format.SizeFont = size;
            }
            format.Bold = (second ? btnBold2 : btnBold).Checked;
            format.Italic = (second ? btnItalic2 : btnItalic).Checked;
            format.Underline = (second ? btnUnderline2 : btnUnderline).Checked;
            format.Strikeout = (second ? btnStrikethrough2 : btnStrikethrough).Checked;
            format.ColorFont = (second ? cpddFontColor2 : cpddFontColor).SelectedColor;
            if ((second ? btnTextAlignmentLeft2 : btnTextAlignmentLeft).Checked)
            {
                format.Alignment = StringAlignment.Near;
            }
            else if ((second ? btnTextAlignmentRight2 : btnTextAlignmentRight).Checked)
            {
                format.Alignment = StringAlignment.Far;
            }
            else
            {
                format.Alignment = StringAlignment.Center;
            }
            return format;
        }

        /// <summary>
        /// Shows the formatting in both copies of the font controls.
        /// </summary>
        protected virtual void ShowFormattingInfo(Formatting format)
        {
            _showingFormatting = true;
            cbFont.Text = cbFont2.Text = format.FontName;
            cbFontSize.Text = cbFontSize2.Text = format.SizeFont.ToString();
            _showingFormatting = false;
            btnBold.Checked = btnBold2.Checked = format.Bold;
            btnItalic.Checked = btnItalic2.Checked = format.Italic;
            btnUnderline.Checked = btnUnderline2.Checked = format.Underline;
            btnStrikethrough.Checked = btnStrikethrough2.Checked = format.Strikeout;
            cpddFontColor.SelectedColor = cpddFontColor2.SelectedColor = format.ColorFont;
            btnTextAlignmentLeft.Checked = btnTextAlignmentLeft2.Checked = format.Alignment == StringAlignment.Near;
            btnTextAlignmentCenter.Checked = btnTextAlignmentCenter2.Checked = format.Alignment == StringAlignment.Center;
            btnTextAlignmentRight.Checked = btnTextAlignmentRight2.Checked = format.Alignment == StringAlignment.Far;
        }
    }
}
