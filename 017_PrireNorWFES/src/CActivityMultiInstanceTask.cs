/*
 * Defines a task type whose doTask override is empty, so every event sent to it through doTask
 * returns without touching the workitem.
 */
#region Imports


using PrireNor.Log;
using PrireNor.Defs;
using PrireNor.Rules;

#endregion
namespace PrireNor.WFES
{
    public class CActivityMultiInstanceTask : CTask
    {
        #region Constructor

        /// <summary>
        /// All setup comes from the CTask constructor.
        /// </summary>
        public CActivityMultiInstanceTask()
            : base()
        {
        }
        
        #endregion
        #region Methods
        /// <summary>
        /// Executes the task given
        /// </summary>
        /// <param name="tskEvt">Task event</param>
        /// <param name="workItem">Workitem</param>
        public override void doTask(ETaskEventType tskEvt, CWorkItem workItem)
        {
        }
        #endregion
    }

}
