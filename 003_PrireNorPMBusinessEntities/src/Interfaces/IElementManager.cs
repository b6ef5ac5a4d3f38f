/*
 * Declares a command executor over a settable DiagramModel. ExecuteCommand takes a
 * BaseCommandEventArgs, and CommandExecuted publishes the same argument type, with HaveChanged as
 * a settable modified flag.
 */
using System;
using System.Security.Permissions;
using PrireNor.PM.BusinessEntities.EventArgs;
namespace PrireNor.PM.BusinessEntities.Interfaces
{
    public interface IElementManager
    {
        DiagramModel DiagramModel { get; set; }
        bool HaveChanged { get; set; }
        event EventHandler<BaseCommandEventArgs> CommandExecuted;

        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        void ExecuteCommand(BaseCommandEventArgs args);
    }
}
