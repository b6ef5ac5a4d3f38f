using PrireNor.Log;
using PrireNor.Defs;

namespace PrireNor.WFES
{
    /// <summary>
    /// Message event that, when throwing, jumps straight to its paired link task instead of
    /// following its transitions.
    /// </summary>
    public class CLinkEventTask:CMessageEventTask
    {
        #region Constructors | Constructores

        public CLinkEventTask()
            : base() { }

        #endregion
        #region Event's methods | Métodos de Eventos

        /// <summary>
        /// Metodo que pasa los Workitem a una tarea nueva
        /// </summary>
        /// <param name="tskEvtType">Estado del workitem que debe iniciarse al iniciar la tarea</param>
        /// <param name="workItem">Workitem afectada por esta transferencia</param>
        public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            //Message event throws an exception, so it is necesary processEvent
            //before evaluating bIsThrow flag
            processEvent(ETaskEventType.OnEnter, workItem);

            // processEvent runs first because it can throw, and IsThrow is read only after it
            // returns.
            if (bIsThrow)
            {
                //In case of Link, transition is out of to the other paired Link task
                CTask lnkEvent = workItem.Process.ProcessDefinition.getPairLink(workItem);
                // The paired link lookup is assumed to succeed; the jump keeps the current parent
                // workitem id.
                workItem.Process.forceGoToTask(workItem.Task.Id, lnkEvent.Id, workItem.ParentWorkItemId, false, workItem, true);
            }
            else
            {
                workItem.Process.doTransitions(workItem, workItem.Task.Transitions);
            }
        }

        #endregion
    }
}
