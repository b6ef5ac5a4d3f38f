/*
 * A subprocess task whose entry calls the inherited createSubProcess for the arriving work item,
 * starting the child case at once. Its exit handler is empty, so leaving this task runs no extra
 * step of its own.
 */
using PrireNor.Defs;
using Prirenor.Diagnostics.Collector;
using Prirenor.DA;
using PrireNor.Log.Extended;
using Prirenor.Trace;
using PrireNor.UI.Util;
using PrireNor.WFES.DA;

namespace PrireNor.WFES
{
    public class CSubProcessXANotEmb : CSubProcessTask
    {
        #region constructors 
        public CSubProcessXANotEmb()
            : base()
        {
        }
        #endregion constructors

        #region Method Members

        public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            createSubProcess(workItem);
        }

        public override void onExit(ETaskEventType tskEvtType, CWorkItem workItem)
        {

        }
        #endregion Method Members
    }
}
