/*
 * Pairs a rule code with a policy rule value object through ValueObjectWrapper. The wrapper can be
 * built either from serialised bytes or from an existing value object. Both constructors only pass
 * their arguments, including the persistence manager, on to the base class.
 */
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.ManagerVO;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.PolicyRuleItem.Interfaces;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.VOs
{
    public class CPolicyRuleDepVOWrapper : ValueObjectWrapper<RuleCode, CPolicyRuleDepVO, CPolicyRuleDepManagerVO, byte[]>
    {

        public CPolicyRuleDepVOWrapper(RuleCode ruleCode, byte[] serializeFormat, IPersistenceManager persistenceManager)
            : base(ruleCode, serializeFormat,persistenceManager)
        {

        }

        public CPolicyRuleDepVOWrapper(RuleCode ruleCode, CPolicyRuleDepVO cPolicyRuleDepVO, IPersistenceManager persistenceManager)
            : base(ruleCode, cPolicyRuleDepVO,persistenceManager)
        {

        }

    }
}
