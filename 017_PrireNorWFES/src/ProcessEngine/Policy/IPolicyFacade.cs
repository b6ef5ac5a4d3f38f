/*
 * Evaluates a versioned policy against a work item and its scope.
 */
using PrireNor.PAL;
using System;

namespace PrireNor.WFES.ProcessEngine.Policy
{
    public interface IPolicyFacade
    {
        void Eval(Guid versionPolicy, ICAPIWorkItem capiWorkItem, IScopeable scope);
    }
}
