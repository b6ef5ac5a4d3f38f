namespace Prirenor.DataStore.Extract
{
    /// <summary>
    /// A dimension-table extractor; the dimensions load through IExtractData alone.
    /// </summary>
    public interface IDimension : IExtractData
    {
    }
}
