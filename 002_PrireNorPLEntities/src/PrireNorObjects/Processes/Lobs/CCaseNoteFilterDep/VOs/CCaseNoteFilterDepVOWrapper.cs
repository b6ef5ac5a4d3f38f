/*
 * Binds the case note filter dependency value object to its owning CaseNote through the generic
 * ValueObjectWrapper. CCaseNoteFilterDepManagerVO is the manager type argument; its Deserialize
 * and Serialize map between that object and a string. Both constructors only forward to the base,
 * one from the stored string and one from a built value object.
 */
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCaseNoteFilterDep.ManagerVO;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCaseNoteFilterDep.VOs
{
    public class CCaseNoteFilterDepVOWrapper : 
        ValueObjectWrapper<CaseNote, CCaseNoteFilterDepVO, CCaseNoteFilterDepManagerVO, string>
    {
        public CCaseNoteFilterDepVOWrapper(
            CaseNote bussinessEntity, 
            string serializeFormat,
            IPersistenceManager persistenceManager) : 
            base(bussinessEntity, serializeFormat, persistenceManager)
        { }

        public CCaseNoteFilterDepVOWrapper(
            CaseNote bussinessEntity, 
            CCaseNoteFilterDepVO valueObject,
            IPersistenceManager persistenceManager) : 
            base(bussinessEntity, valueObject, persistenceManager)
        { }
    }
}
