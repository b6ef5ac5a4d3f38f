using System;
using System.Collections.Generic;
using PrireNor.Defs;
using PrireNor.PAL;

namespace PrireNor.BL.Entity
{
    /// <summary>
    /// Runs an entity action: the action's reference on the scope of the entity instance, for
    /// the credential, with the given parameters.
    /// </summary>
    public interface IActionExecutor
    {
        void Execute(Guid reference, IScopeable scope, object context, ICredential credential, Dictionary<string, string> parameters);
    }
}
