/*
 * Holds the record item chosen by CAssigneeRuleDepUserPropManagerVO; that item's Id is what the
 * manager serializes, and the setter allows it to be replaced after construction.
 */
using PrireNor.PL.Entities.Interfaces;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Lobs.CAssigneeRuleDep.VOs
{
    public class CAssigneeRuleDepUserPropVO : IValueObject
    {
        private ISystemEntity _systemEntity;

        public ISystemEntity SystemEntity
        {
            get { return _systemEntity; }
            set { _systemEntity = value; }
        }

        public CAssigneeRuleDepUserPropVO(ISystemEntity systemEntity)
        {
            _systemEntity = systemEntity;
        }
    }
}
