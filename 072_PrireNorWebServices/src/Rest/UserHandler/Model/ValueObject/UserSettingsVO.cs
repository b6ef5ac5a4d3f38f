namespace PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject
{
    /// <summary>
    /// All five settings are strings, DecimalDigits included; all start null and none are
    /// validated.
    /// </summary>
    public class UserSettingsVO
    {
        private string language;

        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        /// <value>The language.</value>
        public string Language
        {
            get { return language; }
            set { language = value; }
        }

        private string currencySymbol;
        /// <summary>
        /// Gets or sets the currency symbol.
        /// </summary>
        /// <value>The currency symbol.</value>
        public string CurrencySymbol
        {
            // Called CurrencySymbol here but Symbol on UserVO, so mapping between the two must
            // pair them by hand.
            get { return currencySymbol; }
            set { currencySymbol = value; }
        }

        private string decimalSeparator;
        /// <summary>
        /// Gets or sets the decimal separator.
        /// </summary>
        /// <value>The decimal separator.</value>
        public string DecimalSeparator
        {
            get { return decimalSeparator; }
            set { decimalSeparator = value; }
        }

        private string groupSeparator;
        /// <summary>
        /// Gets or sets the group separator.
        /// </summary>
        /// <value>The group separator.</value>
        public string GroupSeparator
        {
            get { return groupSeparator; }
            set { groupSeparator = value; }
        }       

        private string decimalDigits;
        /// <summary>
        /// Gets or sets the decimal digits.
        /// </summary>
        /// <value>The decimal digits.</value>
        public string DecimalDigits
        {
            get { return decimalDigits; }
            // Held as text, so a reader needing a digit count must parse it.
            set { decimalDigits = value; }
        }
    }
}
