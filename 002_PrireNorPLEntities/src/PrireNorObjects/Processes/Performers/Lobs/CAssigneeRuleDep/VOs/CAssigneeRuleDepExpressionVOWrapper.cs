/*
 * Binds AssigneeRule, CAssigneeRuleDepExpressionVO and CAssigneeRuleDepExpressionManagerVO into a
 * ValueObjectWrapper whose serialized form is a string. One constructor starts from serialized
 * text and the other from an existing value object. Both pass the business entity and the
 * persistence manager straight to the base.
 */
using PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Lobs.CAssigneeRuleDep.ManagerVO;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Lobs.CAssigneeRuleDep.VOs
{
    public class CAssigneeRuleDepExpressionVOWrapper : ValueObjectWrapper<AssigneeRule, CAssigneeRuleDepExpressionVO, CAssigneeRuleDepExpressionManagerVO, string>
    {
        public CAssigneeRuleDepExpressionVOWrapper(AssigneeRule bussinessEntity, string serializeFormat, IPersistenceManager persistenceManager)
            : base(bussinessEntity, serializeFormat, persistenceManager)
        { }

        public CAssigneeRuleDepExpressionVOWrapper(AssigneeRule bussinessEntity, CAssigneeRuleDepExpressionVO valueObject, IPersistenceManager persistenceManager)
            : base(bussinessEntity, valueObject, persistenceManager)
        { }
    }
}
