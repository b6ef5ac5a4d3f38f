namespace PrireNor.Analysis.ClientFacade.PublicServices
{
    /// <summary>
    /// Dimension definition
    /// </summary>
    public class DimensionModel
    {
        /// <summary>
        /// Initialize service
        /// </summary>
        public DimensionModel()
        {
            // -1 marks a model that is not backed by a stored row, such as an error result or a
            // lookup that found nothing.
            Id = -1;
        }

        /// <summary>
        /// Identifier id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Dimension name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Dimension display name
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Dimension description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Workflow D
        /// </summary>
        public int WfClassId { get; set; }

        /// <summary>
        /// User Identifier that creates this dimension
        /// </summary>
        public int CreatorUser { get; set; }

        /// <summary>
        /// Application ID
        /// </summary>
        public int ApplicationId { get; set; }

        /// <summary>
        /// Source entity path
        /// </summary>
        public string SrcEntityPath { get; set; }

        /// <summary>
        /// Is True if the dimension was created by an user
        /// </summary>
        public bool IsUserDefined { get; set; }

        /// <summary>
        /// Is the date given for the entity attribute
        /// </summary>
        public bool IsAttributeDimension
        {
            get
            {
                // Parsed again on every read. A path with fewer than five dot-separated sections
                // throws, and a null SrcEntityPath throws as well, so catalog dimensions must hold
                // a full path.
                return new DimensionPathUtil().ParseDimensionPath(this.SrcEntityPath).IsAttributeDimension;
            }
        }

        /// <summary>
        /// Gets the source table
        /// </summary>
        public string FinalEntityTableName
        {
            get
            {
                return new DimensionPathUtil().ParseDimensionPath(this.SrcEntityPath).SourceEntityTable;
            }
        }

        /// <summary>
        /// Validation error message
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        ///     Dimension is included in the dimension administrator
        /// </summary>
        public bool IsAdministrable { get; set; }

        /// <summary>
        ///     Dimension Guid
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        ///     Dimension wfclass guid
        /// </summary>
        public string WfClassGuid { get; set; }
    }
}
