using System;

namespace Vision.Persistence.Join
{
    /// <summary>
    /// Represents information needed for joins
    /// </summary>
    public class VisionJoinInfo
    {
        private String tableName = "";
        
        /// <summary>
        /// Represents table name in query
        /// </summary>
        public String TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }        

        private String otherTableName = "";
        
        /// <summary>
        /// Represents table with FK
        /// </summary>
        public String OtherTableName
        {
            get { return otherTableName; }
            set { otherTableName = value; }
        }
        
        private String thisKey = "";
        
        /// <summary>
        /// Represents join key for this table
        /// </summary>
        public String ThisKey
        {
            get { return thisKey; }
            set { thisKey = value; }
        }

        private String otherKey = "";
        
        /// <summary>
        /// Represents join key for the other table
        /// </summary>
        public String OtherKey
        {
            get { return otherKey; }
            set { otherKey = value; }
        }

        private String alias = "";
        
        /// <summary>
        /// Represents this table alias
        /// </summary>
        public String Alias
        {
            get { return alias; }
            set { alias = value; }
        }

        private String otherAlias = "";
        
        /// <summary>
        /// Represents the other table alias
        /// </summary>
        public String OtherAlias
        {
            get { return otherAlias; }
            set { otherAlias = value; }
        }

        /// <summary>
        /// Creates a new instance
        /// </summary>
        public VisionJoinInfo() { }

        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="tableName">Table name in query</param>
        /// <param name="alias">Table alias</param>
        public VisionJoinInfo(String tableName, String alias)
        {
            this.tableName = tableName;
            this.alias = alias;
        }

        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="tableName">Table name in query</param>
        /// <param name="otherTableName">Table with FK</param>
        /// <param name="thisKey">Join key for this table</param>
        /// <param name="otherKey">Join key for the other table</param>
        /// <param name="alias">Table alias</param>
        /// <param name="otherAlias">Other table alias</param>
        public VisionJoinInfo(String tableName, String otherTableName, String thisKey, String otherKey, String alias, String otherAlias)
        {
            this.tableName = tableName;
            this.otherTableName = otherTableName;
            this.thisKey = thisKey;
            this.otherKey = otherKey;
            this.alias = alias;
            this.otherAlias = otherAlias;
        }

        /// <summary>
        /// Calculates hash code for a table join information
        /// </summary>
        /// <returns>Hash code for a table join information</returns>
        public override int GetHashCode()
        {
            // The hash covers only the two aliases, so joins that differ only in table or key
            // names share a hash code.
            String s = alias + otherAlias;
            return s.GetHashCode();
        }
    }
}
