// Port of 086's IColumnSerializer to the Prirenor.BusinessEntities value objects the JSON policy mappers use.
using Prirenor.BusinessEntities.Rules.Policies;
using System.Text;namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// Write-only contract for table columns; no loader is declared.
    /// </summary>
    public interface IColumnSerializer
    {
        /// <summary>
        /// Returns the XML text for one generic column.
        /// </summary>
        string GetXmlCode(GenericColumnVO column);
    }
}
