/*
 * Declares the view side of command handling. The view raises ExecutingCommand and receives
 * OnCommandExecuted, both with a BaseCommandEventArgs.
 */
using System;
using PrireNor.PM.BusinessEntities.EventArgs;

namespace PrireNor.PM.BusinessEntities.Interfaces
{
    public interface IView
    {
        event EventHandler<BaseCommandEventArgs> ExecutingCommand;

        void OnCommandExecuted(BaseCommandEventArgs args);
    }
}
