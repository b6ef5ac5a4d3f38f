/*
 * Returns the Mapping actions for an entity Guid, given a credential, an AccumulatedContext and an
 * xpath context string.
 */
using Prirenor.Metadata.Entities;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.Entities.Model;
using System;
using System.Collections.Generic;

namespace PrireNor.Web.Interfaces.Rest.EntityActions
{
    public interface IMappingManager
    {
        List<Mapping> GetMappedActions(ICredential credential, Guid guidEntity, AccumulatedContext accumulatedContext, string xpathContext);
    }
}
