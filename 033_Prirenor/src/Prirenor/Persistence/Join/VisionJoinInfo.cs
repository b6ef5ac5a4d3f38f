namespace Prirenor.Persistence.Join
{
    /// <summary>
    /// Stores the join between tables.
    /// </summary>
    public class VisionJoinInfo
    {
        /// <summary>
        /// Gets or sets the name of the Joined table.
        /// </summary>
        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        /// <summary>
        /// Gets or sets the name of the other join table.
        /// </summary>
        public string OtherTableName
        {
            get { return otherTableName; }
            set { otherTableName = value; }
        }

        /// <summary>
        /// Gets or sets the name of the field in "TableName" to join the "OtherTableKey".
        /// </summary>
        public string ThisKey
        {
            get { return thisKey; }
            set { thisKey = value; }
        }

        /// <summary>
        /// Gets or sets the name of the field in "OtherTableName" to join the "TableKey".
        /// </summary>
        public string OtherKey
        {
            get { return otherKey; }
            set { otherKey = value; }
        }

        /// <summary>
        /// Gets or sets the alias of the TableName.
        /// </summary>
        public string Alias
        {
            get { return alias; }
            set { alias = value; }
        }

        /// <summary>
        /// Gets or sets the alias of the OtherTableName.
        /// </summary>
        public string OtherAlias
        {
            get { return otherAlias; }
            set { otherAlias = value; }
        }

        /// <summary>
        /// Name of the Joined table.
        /// </summary>
        private string tableName = "";

        /// <summary>
        /// Name of the other join table.
        /// </summary>
        private string otherTableName = "";

        /// <summary>
        /// Name of the field in "TableName" to join the "OtherTableKey".
        /// </summary>
        private string thisKey = "";

        /// <summary>
        /// Name of the field in "OtherTableName" to join the "TableKey".
        /// </summary> 
        private string otherKey = "";

        /// <summary>
        /// Alias of the Tablename.
        /// </summary>
        private string alias = "";

        /// <summary>
        /// Alias of the OtherTableName.
        /// </summary>
        private string otherAlias = "";

        /// <summary>
        /// Constructor
        /// </summary>
        public VisionJoinInfo()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tableName">Table name to be joined</param>
        /// <param name="alias">table alias</param>
        public VisionJoinInfo(string tableName, string alias)
        {
            this.tableName = tableName;
            this.alias = alias;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tableName">Name of the Joined table</param>
        /// <param name="otherTableName">Name of the other join table</param>
        /// <param name="thisKey">Name of the field in  "TableName" to join the "OtherTableKey".</param>
        /// <param name="otherKey">Name of the field in  "OtherTableName" to join the "TableKey".</param>
        /// <param name="alias">table alias</param>
        /// <param name="otherAlias">table other alias</param>
        public VisionJoinInfo(string tableName, string otherTableName, string thisKey, string otherKey, string alias, string otherAlias)
        {
            this.tableName = tableName;
            this.otherTableName = otherTableName;
            this.thisKey = thisKey;
            this.otherKey = otherKey;
            this.alias = alias;
            this.otherAlias = otherAlias;
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            // Only the two aliases go into the hash, and they are simply concatenated. So
            // ("ab","c") and ("a","bc") hash the same, and table names and keys do not affect it.
            return (alias + otherAlias).GetHashCode();
        }
    }
}
