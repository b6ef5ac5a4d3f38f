using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.PublicServices
{
    /// <summary>
    /// Dimension path level object
    /// </summary>
    internal class DimensionPathLevelModel
    {
        /// <summary>
        /// Origin table name (contains the relation)
        /// </summary>
        public string OrigTableName { get; set; }

        /// <summary>
        /// Origin table foreign key name
        /// </summary>
        public string OrigTableForeignKey { get; set; }

        /// <summary>
        /// Destination table primary key name
        /// </summary>
        public string DestTablePrimaryKey { get; set; }

        /// <summary>
        /// Destination table name
        /// </summary>
        public string DestTableName { get; set; }
    }

    /// <summary>
    /// Dimension path object
    /// </summary>
    internal class DimensionPathModel
    {
        /// <summary>
        /// Levels list
        /// </summary>
        public IList<DimensionPathLevelModel> PathList { get; set; }

        /// <summary>
        /// Source entity table name for final navigation
        /// </summary>
        public string SourceEntityTable { get; set; }

        /// <summary>
        /// Name of the source entity attribute
        /// </summary>
        public string SourceAttribName { get; set; }

        /// <summary>
        /// Is the date given for the entity attribute
        /// </summary>
        public bool IsAttributeDimension
        {
            get
            {
                // Set only when the path has a segment left after the last complete table hop.
                return !string.IsNullOrEmpty(this.SourceAttribName);
            }
        }
    }
}
