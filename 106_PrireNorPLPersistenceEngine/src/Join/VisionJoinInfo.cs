namespace PrireNor.PL.PersistenceEngine.Join
{
    /// <summary>
    /// Vision element for use on join
    /// </summary>
    public class VisionJoinInfo
    {
        /// <summary>
        /// Fields default to empty strings, not null. GetFromClause treats an empty OtherTableName
        /// as the base table of the query.
        /// </summary>
        private string tableName = "";
        private string otherTableName = "";
        private string thisKey = "";
        private string otherKey = "";
        private string alias = "";
        private string otherAlias = "";

        /// <summary>
        /// Name of the table this property is based on.
        /// </summary>
        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        /// <summary>
        /// Name of the table in the "other" side of this relationship
        /// </summary>
        public string OtherTableName
        {
            get { return otherTableName; }
            set { otherTableName = value; }
        }

        /// <summary>
        /// The name of the column used in this table to join with the "other table"
        /// </summary>
        public string ThisKey
        {
            get { return thisKey; }
            set { thisKey = value; }
        }

        /// <summary>
        /// The name of the column used in the "other table" to join with this one.
        /// </summary>
        public string OtherKey
        {
            get { return otherKey; }
            set { otherKey = value; }
        }

        /// <summary>
        /// Name of this table's alias.
        /// </summary>
        public string Alias
        {
            get { return alias; }
            set { alias = value; }
        }

        /// <summary>
        /// Name of the other's table alias.
        /// </summary>
        public string OtherAlias
        {
            get { return otherAlias; }
            set { otherAlias = value; }
        }


        /// <summary>
        /// Constructor for VisionJoinInfo
        /// </summary>
        public VisionJoinInfo()
        {
        }

        /// <summary>
        /// Constructor for VisionJoinInfo
        /// </summary>
        /// <param name="tableName">Name of the table this property is based on.</param>
        /// <param name="alias">Name of this table's alias.</param>
        public VisionJoinInfo(string tableName, string alias)
        {
            // This form describes the base table, and OtherTableName stays empty.
            this.tableName = tableName;
            this.alias = alias;
        }

        /// <summary>
        /// Constructor for VisionJoinInfo
        /// </summary>
        /// <param name="tableName">Name of the table this property is based on.</param>
        /// <param name="otherTableName">Name of the table in the "other" side of this relationship.</param>
        /// <param name="thisKey">The name of the column used in this table o join with the "other table".</param>
        /// <param name="otherKey">The name of the column used in the "other table" to join with this one.</param>
        /// <param name="alias">Name of this table's alias.</param>
        /// <param name="otherAlias">Name of the other's table alias.</param>
        public VisionJoinInfo(string tableName, string otherTableName, string thisKey, string otherKey, string alias, string otherAlias)
        {
            // This form describes a join, rendered as OtherAlias.OtherKey = Alias.ThisKey.
            this.tableName = tableName;
            this.otherTableName = otherTableName;
            this.thisKey = thisKey;
            this.otherKey = otherKey;
            this.alias = alias;
            this.otherAlias = otherAlias;
        }

        /// <summary>
        /// Get a Hash Of the Join table
        /// </summary>
        /// <returns> Code</returns>
        public override int GetHashCode()
        {
            // Only the two aliases feed the hash, so table and key names do not affect it.
            string id = alias + otherAlias;
            return id.GetHashCode();
        }
    }
}
