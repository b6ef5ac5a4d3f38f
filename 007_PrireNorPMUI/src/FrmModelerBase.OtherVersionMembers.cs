using System;
using DevComponents.DotNetBar;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.UI
{
    // Members of another version of FrmModelerBase that its callers name.
    partial class FrmModelerBase
    {
        private void dicButtonItem_Click(object sender, EventArgs e)
        {
            ButtonItem clicked = (ButtonItem)sender;
            string language = (string)clicked.Tag;
            this._modelerRuntime.Preferences.AppPrefs.DictionaryLanguage = language;
            if (clicked.Parent != null)
            {
                foreach (BaseItem item in clicked.Parent.SubItems)
                {
                    ButtonItem button = item as ButtonItem;
                    if (button != null)
                        button.Checked = language.Equals(button.Tag);
                }
            }
            this._modelerRuntime.Speller.Load(language);
        }

        private string GetDictionaryLanguage(string culture)
        {
            // The dictionary language follows the user interface culture.
            return string.IsNullOrEmpty(culture) ? System.Globalization.CultureInfo.CurrentUICulture.Name : culture;
        }

        private void SetBarDockSiteMinimumSize(Bar bar)
        {
            bar.DockedSite.MinimumSize = bar.MinimumSize;
        }

        private void ShowMode(ViewMode mode, bool showPresentationActions)
        {
            // This version shows no ribbon items per mode; the derived form switches the
            // diagrams themselves.
        }
    }
}
