/*
 * Kinds of case numbering: default, sequence-based or rule-based.
 */
namespace Prirenor.WFES.ProcessEngine.CaseNumber
{
    public enum CaseNumberType
    {
        Default,
        Sequence,
        Rule
    }
}
