using PrireNor.Log;
using PrireNor.Defs;
using PrireNor.Authentication;
using PrireNor.EntityManager;
using PrireNor.Rules;
using PrireNor.Scheduler;

namespace PrireNor.WFES
{
    /// <summary>
    /// Complex gateway used as a decision; entering only sets the assignees and does not move the
    /// workitem.
    /// </summary>
    public class CComplexGatewayTask:CTask
    {
        #region Properties
        /// <summary>
        /// Gets or sets the scope flag
        /// </summary>
        public virtual bool ScopeEnabled { get; set; }
        #endregion
        #region Constructors | Constructores

        public CComplexGatewayTask()
            : base()
        {
        }
        #endregion
        #region Event's methods | Métodos de Eventos

        /// <summary>
        /// When a new instance reaches a complex gateway as decision
        /// </summary>
        /// <param name="tskEvt">Task event</param>
        /// <param name="workItem">Workitem</param>
        public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            //LOG OF EVENTS #3 (Artf977147: PROCESS - INTERNAL PARAMETRIZATION)
            workItem.setAssignees(false);
        }
        /// <summary>
        /// Registra el actividador en cuestion
        /// </summary>
        /// <param name="tskEvtType"></param>
        /// <param name="workItem"></param>
        public override void onExit(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            // Leaving the gateway only writes the activator to the log.
            workItem.AddActivatorToLog();
        }
        #endregion		
    }
}
