namespace PrireNor.PM.BusinessEntities
{
    /// <summary>
    /// The kind of file "Save as" writes: the model file, the model file of the older format
    /// (btnSaveAsModel16), or the model without its collaboration data.
    /// </summary>
    public enum SaveModelFilterOptions
    {
        ModelFile,
        ModelFile16,
        CollaborationModel
    }
}
