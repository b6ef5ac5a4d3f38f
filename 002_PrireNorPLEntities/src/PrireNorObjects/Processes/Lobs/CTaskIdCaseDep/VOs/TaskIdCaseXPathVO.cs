/*
 * Holds a task's id-case xpath as a value object and links it to its string form.
 * TaskIdCaseXPathVO wraps one SimpleXpathVO, which is marked to be referenced by id.
 * TaskIdCaseXPathVOWrapper pairs a Task with either the serialized string or an existing VO. It
 * passes them to the generic ValueObjectWrapper with TaskIdCaseXPathManagerVO as the converter.
 */
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CTaskIdCaseDep.ManagerVO;
using PrireNor.PL.Entities.Commons.XPaths.XPathSimple.VOs;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CTaskIdCaseDep.VOs
{
    public class TaskIdCaseXPathVO : IValueObject
    {
        private SimpleXpathVO _idCaseXPath;

        [ReferencingMethod(ReferencingMethodType.ById)]
        public SimpleXpathVO IdCaseXPath
        {
            get { return _idCaseXPath; }
            set { _idCaseXPath = value; }
        }

        public TaskIdCaseXPathVO(SimpleXpathVO idCaseXPathValue)
        {
            IdCaseXPath = idCaseXPathValue;
        }
    }

    public class TaskIdCaseXPathVOWrapper :
        ValueObjectWrapper<Task, TaskIdCaseXPathVO, TaskIdCaseXPathManagerVO, string>
    {
        public TaskIdCaseXPathVOWrapper(Task task, string serializeFormat, IPersistenceManager persistenceManager)
            : base(task, serializeFormat,persistenceManager)
        {
        
        }
     
     
        public TaskIdCaseXPathVOWrapper(Task task, TaskIdCaseXPathVO taskIdCaseXPathVO,IPersistenceManager persistenceManager)
            : base(task, taskIdCaseXPathVO, persistenceManager)
        {
        }
    }
}
