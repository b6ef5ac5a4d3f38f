/*
 * Handles a message event on entry by running processEvent first. If that fails, it logs the
 * error, rolls back and throws a wrapped exception carrying the task and case ids. Only a throwing
 * event sends the message and takes the task's transitions; a catching event leaves the workitem
 * where it is.
 */
using System;

using PrireNor.Log;
using PrireNor.Defs;
using PrireNor.Authentication;
using PrireNor.EntityManager;
using PrireNor.Rules;

namespace PrireNor.WFES
{
    public class CMessageEventTask:CSendTask
    {
        #region Properties

        /// <summary>
        /// Set through IsThrow; CLinkEventTask reads the field directly.
        /// </summary>
        protected bool bIsThrow;

        public virtual bool IsThrow
        {
            set { bIsThrow = value; }
            get { return bIsThrow; }
        }
        #endregion
        #region Constructors | Constructores

        public CMessageEventTask()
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
            try
            {
                // Runs before the send, so a processing failure rolls back without any message
                // going out.
                processEvent(tskEvtType, workItem);
            }
            catch (Exception exc)
            {
                registerErrorInEventLog(exc);
                doTask(ETaskEventType.OnRollBack, workItem);
                throw new Exception(
                    String.Format(
                        Prirenor.UtilCommon.CResources.GetResourceString("CMessageEventTask_Failed", "Message Event task failed. idTask={0}, idCase={1}. {2}"),
                        workItem.Task.Id,
                        workItem.Process.Id,
                        exc.Message),
                    exc);
            }
            
            if (bIsThrow)
            {
                // The message is sent before the transitions, so it has already gone out if
                // doTransitions then fails.
                CSendTask.SendMessage(workItem, iTaskMessageId, iTransitionMessageId, sCaseIdXPath);

                // Enable next transition
                workItem.Process.doTransitions(workItem, workItem.Task.Transitions);
            }
        }

        #endregion
    }
}
