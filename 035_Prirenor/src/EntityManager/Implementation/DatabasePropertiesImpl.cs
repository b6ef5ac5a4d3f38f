/*
 * Gives callers database naming properties through IDatabaseProperties. The quote characters and
 * case sensitivity are read from the constants object passed at construction, while the maximum
 * identifier length is fixed.
 */
using Prirenor.DA;
using PrireNor.EntityManager.Interfaces.CustomSource;

namespace PrireNor.EntityManager.Implementation
{
    internal class DatabasePropertiesImpl : IDatabaseProperties
    {
        #region Attributes to operate over

        private readonly IDatabaseConstants _databaseConstants;

        #endregion

        #region Constructor

        /// <summary>
        /// The constants object is stored as given; a null argument is accepted here, but then each
        /// of the three forwarding properties throws when read.
        /// </summary>
        public DatabasePropertiesImpl(IDatabaseConstants databaseConstants)
        {
            _databaseConstants = databaseConstants;
        }

        #endregion

        #region Properties

        public string QuotedNameOpenChar
        {
            get { return _databaseConstants.QuotedNameOpenChar; }
        }

        public string QuotedNameCloseChar
        {
            get { return _databaseConstants.QuotedNameCloseChar; }
        }

        public bool CaseSensitive
        {
            get { return _databaseConstants.CaseSensitive; }
        }

        /// <summary>
        /// Hardcoded for now (128).
        /// </summary>
        public int MaxDbIdLength
        {
            get
            {
                return 128;
            }
        }

        #endregion
    }
}
