using System.Collections;

namespace PrireNor.WFES
{
    /// <summary>
    /// The rule attributes of a work item (ICAPICase.RuleProperties), a table of attribute values
    /// that CRuleAttributeHashTable fills from the work item's scope.
    /// </summary>
    public interface ICRuleAttributeHashTable : IDictionary
    {
    }
}
