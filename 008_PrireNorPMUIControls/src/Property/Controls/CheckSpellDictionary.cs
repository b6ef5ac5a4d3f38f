/*
 * Wraps a spell-check dictionary file name and turns it into a display name. Seven known file
 * names map to localized language captions from the resource strings, and any other name is shown
 * as it is. The friendly name is recomputed on each read, so a change to DictionaryFileName shows
 * at once.
 */
using System;
using PrireNor.PM.Resources;

namespace PrireNor.PM.UI.Controls.Property.Controls
{
    public class CheckSpellDictionary
    {
        private string _dictionaryFileName;
        public string DictionaryFileName
        {
            get { return this._dictionaryFileName; }
            set { this._dictionaryFileName = value; }
        }

        public string DictionaryFriendlyName
        {
            get
            {
                return dictionaryFriendlyNameConstructor();
            }
        }

        /// <summary>
        /// Matching uses String.Equals, which is exact and case-sensitive, so "de-DE.dic" maps to
        /// the German caption but "DE-de.dic" or a name with a folder path falls through to the raw
        /// file name. A file name must be set before this runs, because Equals is called on it.
        /// </summary>
        private string dictionaryFriendlyNameConstructor()
        {
            string dictionaryFriendlyName = String.Empty;

            if (this._dictionaryFileName.Equals("de-DE.dic"))
            {
                dictionaryFriendlyName = PrireNor.PM.Resources.UI.Controls.CaptionStrings.DeutschLanguage;
            }
            else if (this._dictionaryFileName.Equals("en-US.dic"))
            {
                dictionaryFriendlyName = PrireNor.PM.Resources.UI.Controls.CaptionStrings.EnglishLanguage;
            }
            else if (this._dictionaryFileName.Equals("es-ES.dic"))
            {
                dictionaryFriendlyName = PrireNor.PM.Resources.UI.Controls.CaptionStrings.SpanishLanguage;
            }
            else if (this._dictionaryFileName.Equals("fr-FR.dic"))
            {
                dictionaryFriendlyName = PrireNor.PM.Resources.UI.Controls.CaptionStrings.FrancaisLanguage;
            }
            else if (this._dictionaryFileName.Equals("it-IT.dic"))
            {
                dictionaryFriendlyName = PrireNor.PM.Resources.UI.Controls.CaptionStrings.ItalianoLanguage;
            }
            else if (this._dictionaryFileName.Equals("pt-BR.dic"))
            {
                dictionaryFriendlyName = PrireNor.PM.Resources.UI.Controls.CaptionStrings.PortugueseLanguage;
            }
            else if (this._dictionaryFileName.Equals("nl-NL.dic"))
            {
                dictionaryFriendlyName = PrireNor.PM.Resources.UI.Controls.CaptionStrings.DutchLanguage;
            }
            else
            {
                dictionaryFriendlyName = this._dictionaryFileName;
            }

            return dictionaryFriendlyName;
        }

        /// <summary>
        /// Leaves DictionaryFileName null, so it has to be set before DictionaryFriendlyName is
        /// read.
        /// </summary>
        public CheckSpellDictionary()
        {
        }

        public CheckSpellDictionary(string DictionaryFileName)
        {
            this.DictionaryFileName = DictionaryFileName;
        }
    }
}
