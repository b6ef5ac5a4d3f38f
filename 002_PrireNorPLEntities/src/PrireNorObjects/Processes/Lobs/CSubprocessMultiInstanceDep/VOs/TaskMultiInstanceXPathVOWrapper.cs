using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CSubprocessMultiInstanceDep.ManagerVO;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CSubprocessMultiInstanceDep.VOs
{
    /// <summary>
    /// Task Multi Instance XPath value object wrapper.
    /// </summary>
    public class TaskMultiInstanceXPathVOWrapper : ValueObjectWrapper<Task, TaskMultiInstanceXPathVO, TaskMultiInstanceXPathManagerVO, string>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TaskMultiInstanceXPathVOWrapper"/> class.
        /// It receives a value object serialized (xml format)
        /// </summary>
        /// <param name="task">Task reference</param>
        /// <param name="serializeFormat">ValueObject serialized (xml format)</param>
        /// <param name="persistenceManager">Persistence manager reference</param>
        public TaskMultiInstanceXPathVOWrapper(Task task, string serializeFormat, IPersistenceManager persistenceManager)
            : base(task, serializeFormat, persistenceManager)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskMultiInstanceXPathVOWrapper"/> class.
        /// It receives a value object instance
        /// </summary>
        /// <param name="task">Task reference</param>
        /// <param name="taskMultiInstanceXPathVO"><see cref="TaskMultiInstanceXPathVO">Multi Instance XPath VO</see> instance</param>
        /// <param name="persistenceManager">Persistence manager reference</param>
        public TaskMultiInstanceXPathVOWrapper(Task task, TaskMultiInstanceXPathVO taskMultiInstanceXPathVO, IPersistenceManager persistenceManager)
            : base(task, taskMultiInstanceXPathVO, persistenceManager)
        {
        }
    }
}
