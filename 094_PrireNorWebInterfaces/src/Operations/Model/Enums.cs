namespace PrireNor.Web.Interfaces.Operations.Model
{
    /// <summary>
    /// The status of the operation
    /// </summary>
    public enum OperationStatus
    {
        /// <summary>
        /// In progress operation
        /// </summary>
        InProgress = 1,
        /// <summary>
        /// Finished operation
        /// </summary>
        Finished,
        /// <summary>
        /// Finish in error operation
        /// </summary>
        Error,
        /// <summary>
        /// Cancelled operation (the web services' entity update, 072)
        /// </summary>
        Cancelled
    }

    /// <summary>
    /// Type of the operation
    /// </summary>
    public enum OperationType
    {
        /// <summary>
        /// None operation type
        /// </summary>
        None = 1,
        /// <summary>
        /// Case security transfer permission operation type
        /// </summary>
        CaseSecurityTransferPermissions,
        /// <summary>
        /// Case security revoke permission operation type
        /// </summary>
        CaseSecurityRevokePermissions,
        /// <summary>
        /// Invalidate cases operation type
        /// </summary>
        InvalidateCases,
        /// <summary>
        ///  Update entities from excel operation type
        /// </summary>
        UpdateEntitiesFromExcel,
        // The type 072's OperationFacade.LoadById gives its operation
        Area
    }
}
