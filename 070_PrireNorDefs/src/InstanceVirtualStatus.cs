namespace PrireNor.Defs
{
    public enum InstanceVirtualStatus
    {
        /// <summary>
        /// Means no status has been set. It lies apart from the external-source statuses, which
        /// start at 100.
        /// </summary>
        NotSet = -1,
        /// <summary>
        /// Virtual Instance founded in external source.
        /// </summary>
        FoundInExtSrc =100,
        /// <summary>
        /// Virtual Instance and its associated data is deleted from external source.
        /// </summary>
        DeletedFromExtSrc=101,
        // Statuses 035 writes to BAInstanceVirtualState.
        VIRTUAL_CREATED = 102,
        CACHED = 103,
        Updated = 104,
        FullyReconstructed = 105,
        Inexistent = 106,
        // The legacy forms renderer (049) names these
        isOut = 107,
        DisabledInstance = 108
    }
}
