using System;

namespace PrireNor.Web.Interfaces.WorkflowEngine
{
    /// <summary>
    /// Interface used to specify actions that will be performed
    /// after the current workflow engine action completes.
    /// </summary>
    public interface IWFEDelayedActions
    {
        /// <summary>
        /// Specify an action to perform when the current workflow engine action completes.
        /// </summary>
        /// <param name="delayedAction">Action to perform.</param>
        void AddAction(Action delayedAction);

        /// <summary>
        /// Executes all configured actions
        /// </summary>
        void Execute();
    }
}
