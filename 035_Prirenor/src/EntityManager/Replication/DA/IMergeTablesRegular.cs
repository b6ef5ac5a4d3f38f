using System.Linq;

namespace PrireNor.EntityManager.Replication.DA
{
    /// <summary>
    /// Builds the sql scripts that merge a source table into a destination table
    /// </summary>
    internal interface IMergeTablesBuilder
    {
        /// <summary>
        /// Each overload returns an ordered array of SQL scripts that must run in the returned
        /// order.
        /// </summary>
        string[] MergeTablesScript(MergeTablesData data);

        string[] MergeTablesScript(MergeTablesDataOnlyUpdate data);
    }

    /// <summary>
    /// Data transfer object containing
    /// necessary data to build merge tables sql
    /// </summary>
    internal struct MergeTablesData
        
    {
        /// <summary>
        /// Source table name
        /// </summary>
        public string SrcTable;

        /// <summary>
        /// Destination table name
        /// </summary>
        public string DestTable;

        /// <summary>
        /// Source columns used for the join condition
        /// </summary>
        public string[] SrcJoinColumns;

        /// <summary>
        /// Destination columns used for the join condition
        /// </summary>
        public string[] DestJoinColumns;

        /// <summary>
        /// Destination columns used to insert information
        /// from the source columns
        /// </summary>
        public string[] DestUpdateColumns;

        /// <summary>
        /// Source values of the update, matched by position to DestUpdateColumns.
        /// </summary>
        public IColumn[] SrcUpdateColumns;

        /// <summary>
        /// Destination insert columns
        /// </summary>
        public string[] DestInsertColumns;

        /// <summary>
        /// Source insert columns
        /// </summary>
        public IColumn[] SrcInsertColumns;        
    }

    /// <summary>
    /// Same as MergeTablesData but without insert columns, so source rows that have no match in the
    /// destination are not added.
    /// </summary>
    internal struct MergeTablesDataOnlyUpdate
    {
        /// <summary>
        /// Source table name
        /// </summary>
        public string SrcTable;

        /// <summary>
        /// Destination table name
        /// </summary>
        public string DestTable;

        /// <summary>
        /// Source columns used for the join condition
        /// </summary>
        public string[] SrcJoinColumns;

        /// <summary>
        /// Destination columns used for the join condition
        /// </summary>
        public string[] DestJoinColumns;

        /// <summary>
        /// Destination columns used to update information
        /// from the source columns
        /// </summary>
        public string[] DestUpdateColumns;

        /// <summary>
        /// Source columns used to update information into
        /// the associated destination columns
        /// </summary>
        public IColumn[] SrcUpdateColumns;
    }
}
