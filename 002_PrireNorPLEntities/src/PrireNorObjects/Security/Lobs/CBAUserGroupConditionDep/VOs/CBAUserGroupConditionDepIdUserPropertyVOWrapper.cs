using PrireNor.PL.Entities.PrireNorObjects.Security.Lobs.CBAUserGroupConditionDep.ManagerVO;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Security.Lobs.CBAUserGroupConditionDep.VOs
{
    /// <summary>
    /// Value object wrapper of lob
    /// </summary>
    public class CBAUserGroupConditionDepIdUserPropertyVOWrapper : ValueObjectWrapper<UserGroupCondition, CBAUserGroupConditionDepIdUserPropertyVO, CBAUserGroupConditionDepIdUserPropertyManagerVO, int?>
    {
        /// <summary>
        /// CBAUserGroupConditionDepIdUserPropertyVOWrapper
        /// </summary>
        /// <param name="bussinessEntity">bussinessEntity</param>
        /// <param name="serializeFormat">serializeFormat</param>
        /// <param name="persistenceManager">persistenceManager</param>
        public CBAUserGroupConditionDepIdUserPropertyVOWrapper(UserGroupCondition bussinessEntity, int? serializeFormat,
                                                               IPersistenceManager persistenceManager)
            : base(bussinessEntity, serializeFormat, persistenceManager)
        {
        }

        /// <summary>
        /// CBAUserGroupConditionDepIdUserPropertyVOWrapper
        /// </summary>
        /// <param name="bussinessEntity">bussinessEntity</param>
        /// <param name="valueObject">valueObject</param>
        /// <param name="persistenceManager">persistenceManager</param>
        public CBAUserGroupConditionDepIdUserPropertyVOWrapper(UserGroupCondition bussinessEntity, CBAUserGroupConditionDepIdUserPropertyVO valueObject,
                                                               IPersistenceManager persistenceManager)
            : base(bussinessEntity, valueObject, persistenceManager)
        {
        }
    }
}
