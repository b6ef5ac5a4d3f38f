using System;

namespace PrireNor.Rules
{
    /// <summary>
    /// Rule that can be evaluated by the rule engine
    /// </summary>
    public interface IRule
    {
        int Id { get; }

        string Name { get; }

        string DisplayName { get; }

        string Description { get; }

        string RuleFamily { get; }

        string RuleContent { get; }

        int IdContextEntity { get; }

        int IdContextWorkflow { get; }

        Guid? RuleGuid { get; }

        /// <summary>
        /// credential is optional, and implementations may ignore it.
        /// </summary>
        object processRule(object[] parameters, object credential = null);

        bool evalRule(object[] parameters);
    }

    /// <summary>
    /// Service that processes rule code
    /// </summary>
    public interface IRuleEngineService
    {
        object processCode(string sCode);
    }
}
