/*
 * Carries a plain integer key for values stored as simple strings. Deserialize creates this item
 * for any key of 10000 or more without querying the database, and Serialize hands the same number
 * back, so a key of 10005 comes in and 10005 goes out.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceValueDep.VOs.LocalizationResourceValueDepSurKeyItem
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceValueDep.VOs.LocalizationResourceValueDepSurKeyItem;

    using PrireNor.PL.Entities.PrireNorObjects.Organizations;
    using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
    using PrireNor.PL.PersistenceEngine.Attributes;

    /// <summary>
    /// String item
    /// </summary>
    public class StringSimple : ILocalizationResourceValueDepSurKeyItem
    {
        /// <summary>
        /// StringValue.
        /// </summary>
        private int _stringValue;
        /// <summary>
        /// Gets or sets StringValue.
        /// </summary>
        public int StringValue { get { return _stringValue; } set { _stringValue = value; } }

        /// <summary>
        /// Value Property
        /// </summary>
        public int Value
        {
            // Value and StringValue share _stringValue, so both read the same number.
            get { return _stringValue; }
            // Unlike the entity-backed items, writes here change the key that Serialize returns.
            set { _stringValue = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="stringValue">StringValue</param>
        public StringSimple( int stringValue)
        {
            // Deserialize calls this directly with the incoming key, not through reflection.
            _stringValue = stringValue;
        }
    }
}
