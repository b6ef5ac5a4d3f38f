// Port of 086's ICellSerializer to the Prirenor.BusinessEntities value objects the JSON policy mappers use.
using Prirenor.BusinessEntities.Rules.Policies;namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// Write-only contract: cells are turned into XML but never read back here.
    /// </summary>
    public interface ICellSerializer
    {
        /// <summary>
        /// Returns the XML text for a single table cell.
        /// </summary>
        string GetXmlCode(CellVO cell);
    }
}
