/*
 * Defines a fixed set of named metadata entries, each a static instance pairing an id with a
 * string value, and maps them to a metadata table through persistence attributes. The Constants
 * property gathers these same instances into a dictionary keyed by id, built on first read under a
 * lock. Because the dictionary holds the static instances themselves, a value changed through a
 * field shows up through the dictionary too, and the reverse.
 */
using System.Collections.Generic;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.SchemaDictionary.Constant
{
    [TableAttribute("PrirenorInfo", TableContentType.Metadata)]
    public class PrireNorInfo
    {
        public static PrireNorInfo Build = new PrireNorInfo("Build", "279");
        public static PrireNorInfo Client = new PrireNorInfo("Client", "0");
        public static PrireNorInfo ClientGUID = new PrireNorInfo("ClientGUID", "00000000-0000-0000-0000-000000000000");
        public static PrireNorInfo DBRevision = new PrireNorInfo("DBRevision", "0");
        public static PrireNorInfo Environment = new PrireNorInfo("Environment", "Development");
        public static PrireNorInfo SP = new PrireNorInfo("SP", "0");
        public static PrireNorInfo UnicodeSupport = new PrireNorInfo("UnicodeSupport", "1");
        public static PrireNorInfo Version = new PrireNorInfo("Version", "9.1");

        /// <summary> 
        /// List of constants
        /// </summary>
        private static Dictionary<string, PrireNorInfo> _constants;
        private static readonly object _constantsSyncRoot = new object();

        /// <summary>
        /// Id
        /// </summary>
        private string _id;

        /// <summary>
        /// The value for the given id
        /// </summary>
        private string _value;
        #region ctor

        /// <summary>
        /// Private, so the static fields declared above are the only instances this class makes.
        /// </summary>
        private PrireNorInfo(string id, string value)
        {
            _id = id;
            _value = value;
        }
        #endregion
        
        /// <summary>
        ///     List of constants
        /// </summary>
        public static Dictionary<string, PrireNorInfo> Constants
        {
            get
            {
                // Built lazily on first read, under a lock, so a second thread waits for the
                // filled dictionary.
                lock (_constantsSyncRoot)
                {
                // Checked inside the lock, so the dictionary is filled once even when threads race
                // on the first read; Add throws on a repeated key, so each id may be listed only
                // once.
                if (_constants == null)
                {
                    _constants = new Dictionary<string, PrireNorInfo>();

                    // The keys repeat each instance's id, so Constants["Version"].Id is "Version".
                    _constants.Add("Build", Build);
                    _constants.Add("Client", Client);
                    _constants.Add("ClientGUID", ClientGUID);
                    _constants.Add("DBRevision", DBRevision);
                    _constants.Add("Environment", Environment);
                    _constants.Add("SP", SP);
                    _constants.Add("UnicodeSupport", UnicodeSupport);
                    _constants.Add("Version", Version);
                }
                }

                return _constants;
            }
        }

        /// <summary>
        /// Id has no setter, so the constructor fixes it, and it stays matched to its dictionary
        /// key.
        /// </summary>
        [TypeColumn("Id")]
        [ColumnAttribute("BAInfo", CanBeNull = false)]
        public string Id
        {
            get
            {
                return _id;
            }
        }

        [ColumnAttribute("BAValue")]
        public string Value
        {
            get
            {
                return _value;
            }
            // Writes to the shared static instance, so every reader of that field or of Constants
            // sees the new value.
            set
            {
                _value = value;
            }
        }
    }
}
