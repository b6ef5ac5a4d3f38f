/*
 * Binds the customized result column path value object to its CustomizedResultColumn through the
 * generic ValueObjectWrapper. CCustomizedResultColumnDepcustResultColumnPathManagerVO is the
 * manager type argument; its Deserialize and Serialize map between the value object and a string.
 */
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCustomizedResultColumnDep.ManagerVO;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCustomizedResultColumnDep.VOs
{
    /// <summary>
    /// Complex CCustomizedResultColumnDepcustResultColumnPathVOWrapper
    /// </summary>
    public class CCustomizedResultColumnDepcustResultColumnPathVOWrapper : 
        ValueObjectWrapper<CustomizedResultColumn, CCustomizedResultColumnDepcustResultColumnPathVO,
        CCustomizedResultColumnDepcustResultColumnPathManagerVO, string>
    {
        /// <summary>
        /// Starts from the stored string form and only forwards to the base.
        /// </summary>
        public CCustomizedResultColumnDepcustResultColumnPathVOWrapper(
            CustomizedResultColumn bussinessEntity, 
            string serializeFormat,
            IPersistenceManager persistenceManager) : 
            base(bussinessEntity, serializeFormat, persistenceManager)
        { }

        /// <summary>
        /// Starts from an already built value object and only forwards to the base.
        /// </summary>
        public CCustomizedResultColumnDepcustResultColumnPathVOWrapper(
            CustomizedResultColumn bussinessEntity, 
            CCustomizedResultColumnDepcustResultColumnPathVO valueObject,
            IPersistenceManager persistenceManager) : 
            base(bussinessEntity, valueObject, persistenceManager)
        { }
    }
}
