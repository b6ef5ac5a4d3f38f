using System.Collections.Generic;

namespace Prirenor.Interfaces.Rules
{
    /// <summary>
    /// Common interface to handle all rules defined as library rules
    /// </summary>
    public interface ILibraryRuleRepository
    {
        /// <summary>
        /// Gets all the rules that exist
        /// </summary>
        /// <returns>List of LibraryRuleInfo objects containing rule information</returns>
        List<LibraryRuleInfo> GetAll();

        /// <summary>
        /// Finds a rule in the repository by its unique name
        /// </summary>
        /// <param name="ruleName">Rule uniquename</param>
        /// <returns>LibraryRuleInfo object containing the rule</returns>
        LibraryRuleInfo FindRule(string ruleName);
    }
}
