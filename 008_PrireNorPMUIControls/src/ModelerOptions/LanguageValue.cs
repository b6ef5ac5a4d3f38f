namespace PrireNor.PM.UI.Controls.ModelerOptions
{
    /// <summary>
    /// clase que almacena el id y el nombre de un lenguaje
    /// </summary>
    public class LanguageValue
    {
        /// <summary>
        /// Both fields stay null until set, because neither the default constructor nor the field
        /// declarations assign a value.
        /// </summary>
        private string _languageID;
        private string _languageName;

        /// <summary>
        /// constructor por defecto
        /// </summary>
        public LanguageValue()
        {
        }

        /// <summary>
        /// constructor para recibir los parametros de la clase
        /// </summary>
        /// <param name="LanguageID">id del lenguaje</param>
        /// <param name="LanguageName">nombre del lenguaje</param>
        public LanguageValue(string LanguageID, string LanguageName)
        {
            // Assigns through the properties rather than the fields, so any logic later added to
            // the setters also applies to constructed instances.
            this.LanguageID = LanguageID;
            this.LanguageName = LanguageName;
        }

        /// <summary>
        /// Accessor del atributo
        /// </summary>
        public string LanguageID
        {
            get
            {
                return _languageID;
            }
            // The setter takes any value as given, including null, empty or duplicate ids, with no
            // check.
            set
            {
                _languageID = value;
            }
        }

        /// <summary>
        /// Accessor del atributo
        /// </summary>
        public string LanguageName
        {
            get
            {
                return _languageName;
            }
            set
            {
                _languageName = value;
            }
        }
    }
}
