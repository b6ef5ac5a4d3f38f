using System;

namespace PrireNor.BusinessEntities
{
    using System.Data.Linq.Mapping;
    using PrireNor.BusinessEntities.Processes;

    /// <summary>
    /// PrireNorInfo entity with the /PrireNor. BusinessEntities internals
    /// </summary>
    [Table(Name = "BIZAGIINFO")]
    public class PrireNorInfo
    {
        /// <summary>
        /// The INFO variable
        /// </summary>
        private string _info;

        /// <summary>
        /// The VALUE variable
        /// </summary>
        private string _value;

        /// <summary>
        /// The KEY variable
        /// </summary>
        private PrireNorInfoKey _key;

        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public PrireNorInfo()
        {
            // A new instance starts on the Build key, so Info and Key already agree before any
            // setter runs.
            this._info = PrireNorInfoKey.Build.ToString();
            this._key = PrireNorInfoKey.Build;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the Info value
        /// </summary>
        [Column(Name = "BAInfo", IsPrimaryKey = true, CanBeNull = false)]
        public string Info
        {
            get
            {
                return this._info;
            }

            set
            {
                // Parses first, so an unknown or null name throws before either field changes and
                // the pair stays consistent. Matching is case-sensitive, so the stored text must
                // equal an enum member name exactly.
                this._key = (PrireNorInfoKey)Enum.Parse(typeof(PrireNorInfoKey), value);
                this._info = value;
            }
        }

        /// <summary>
        /// Gets or sets the Value value
        /// </summary>
        [Column(Name = "BAValue")]
        public string Value
        {
            get
            {
                return this._value;
            }

            set
            {
                this._value = value;
            }
        }

        /// <summary>
        /// Gets or sets the key value
        /// </summary>
        public PrireNorInfoKey Key
        {
            get
            {
                return this._key;
            }

            set
            {
                // Keeps the mapped Info column in step with the unmapped Key; Key itself is never
                // written to the table.
                this._key = value;
                // Writes the member name, which Info's setter can parse back to the same key.
                this._info = value.ToString();
            }
        }
        #endregion
    }
}
