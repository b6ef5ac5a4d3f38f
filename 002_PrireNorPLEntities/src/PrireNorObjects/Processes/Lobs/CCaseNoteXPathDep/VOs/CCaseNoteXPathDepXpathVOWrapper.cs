/*
 * Binds the case note xpath dependency value object to its owning CaseNote through the generic
 * ValueObjectWrapper. CCaseNoteXPathDepXpathManagerVO is the manager type argument; it maps that
 * object to and from a string. Both constructors only forward to the base, one from the stored
 * string and one from a built value object.
 */
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCaseNoteXPathDep.ManagerVO;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCaseNoteXPathDep.VOs
{
    public class CCaseNoteXPathDepXpathVOWrapper : 
        ValueObjectWrapper<CaseNote, CCaseNoteXPathDepXpathVO, CCaseNoteXPathDepXpathManagerVO, string>
    {
        public CCaseNoteXPathDepXpathVOWrapper(
            CaseNote bussinessEntity, string serializeFormat,
            IPersistenceManager persistenceManager) : 
            base(bussinessEntity, serializeFormat, persistenceManager)
        { }

        public CCaseNoteXPathDepXpathVOWrapper(
            CaseNote bussinessEntity, CCaseNoteXPathDepXpathVO valueObject,
            IPersistenceManager persistenceManager) : 
            base(bussinessEntity, valueObject, persistenceManager)
        { }
    }
}
