/*
 * Turns rule content, read within a work item scope, into a list of Entity objects.
 */
using System.Collections.Generic;
using Prirenor.BusinessEntities.Entities;
using PrireNor.PAL;

namespace PrireNor.Web.Interfaces.Entities
{
    public interface IProcessTriggerRegister
    {
        List<Entity> ProcessTriggersToRegister(string ruleContent, IScopeable workitemScope);
    }
}
