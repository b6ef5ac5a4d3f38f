/*
 * Exposes AbstractUtil's members under this namespace and adds none of its own.
 */
using PrireNor.PL.Entities.Util.Rules;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.PolicyRuleItem
{
    public class Util:AbstractUtil
    {
    }
}
