/*
 * Binds the assignee rule, this value object and its manager under the base wrapper, with int? as
 * the stored form. One constructor starts from that stored integer and the other from a ready
 * value object, and both take the persistence manager.
 */
using PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Lobs.CAssigneeRuleDep.ManagerVO;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Lobs.CAssigneeRuleDep.VOs
{
    public class CAssigneeRuleDepUserPropVOWrapper : ValueObjectWrapper<AssigneeRule, CAssigneeRuleDepUserPropVO, CAssigneeRuleDepUserPropManagerVO, int?>
    {
        public CAssigneeRuleDepUserPropVOWrapper(AssigneeRule bussinessEntity, int? serializeFormat, IPersistenceManager persistenceManager) : base(bussinessEntity, serializeFormat, persistenceManager)
        {
        }

        public CAssigneeRuleDepUserPropVOWrapper(AssigneeRule bussinessEntity, CAssigneeRuleDepUserPropVO valueObject, IPersistenceManager persistenceManager) : base(bussinessEntity, valueObject, persistenceManager)
        {
        }
    }
}
