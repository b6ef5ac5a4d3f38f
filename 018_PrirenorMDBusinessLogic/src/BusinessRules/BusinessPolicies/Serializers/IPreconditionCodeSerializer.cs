// Port of 086's IPreconditionCodeSerializer to the Prirenor.BusinessEntities value objects the JSON policy mappers use.
using Prirenor.BusinessEntities.Rules.Policies;
using System.Text;namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// Write-only contract: preconditions are turned into XML with no matching loader.
    /// </summary>
    public interface IPreconditionCodeSerializer
    {
        /// <summary>
        /// Recovers the xml code for the precondition (the one marked as true by default)
        /// </summary>
        string GetXmlCode(PreconditionCodeVO preconditionCode);
    }
}
