/*
 * Queues parameterless actions in the operation cache under one region and key, and later runs
 * them in the order they were added. AddAction creates the list on first use and appends to it;
 * Execute invokes every action currently in that list.
 */
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using System;
using PrireNor.Cache;
using PrireNor.Web.Interfaces.WorkflowEngine;

namespace PrireNor.WFES.WFE.Services
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class WFEDelayedActions : IWFEDelayedActions
    {
        void IWFEDelayedActions.AddAction(Action delayedAction)
        {
            PrireNor.Cache.CCacheManager.OperationCache.AddOrGetData("SCHACT", "ACTIONS", () => new System.Collections.Generic.List<Action>())
                .Add(delayedAction);
        }

        void IWFEDelayedActions.Execute()
        {
            var actions = PrireNor.Cache.CCacheManager.OperationCache.GetData("SCHACT", "ACTIONS") as System.Collections.Generic.List<Action>;
            // If nothing was ever queued, or the cached value is not a List<Action>, the lookup
            // yields null and nothing runs.
            if (actions != null)
            {
                foreach (var action in actions)
                {
                    // An exception from one action ends the loop, so the actions after it do not
                    // run.
                    action.Invoke();
                }
            }
        }
    }
}
