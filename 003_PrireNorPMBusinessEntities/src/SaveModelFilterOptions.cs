namespace PrireNor.PM.BusinessEntities
{
    /// <summary>
    /// The kind of file "Save as" writes: the model file, the model file of the older format
    /// (btnSaveAsModel16), or the model without its collaboration data. Each value is the index of
    /// its entry in the Save As dialog's filter (1 model, 2 shared model, 3 version 1.6 with comments).
    /// </summary>
    public enum SaveModelFilterOptions
    {
        ModelFile = 1,
        CollaborationModel = 2,
        ModelFile16 = 3
    }
}
