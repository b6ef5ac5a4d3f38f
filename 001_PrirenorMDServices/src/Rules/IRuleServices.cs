/*
 * Adds to inherited CRUD two rule queries: global rules, and rules for one application GUID.
 */
#region

using System;
using System.Collections.Generic;
using Prirenor.MD.BusinessEntities.Rules;

#endregion

namespace Prirenor.MD.Services.Rules
{
    public interface IRuleServices : ICrudServices<Rule>
    {
        List<Rule> GetGlobalRules();
        List<Rule> GetRulesByApplication(Guid application);
    }
}
