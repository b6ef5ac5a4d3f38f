/*
 * Declares data filtering by stakeholder: GetContextByStakeholder narrows a sequence for a
 * credential and Objects type, and GetUserContexts lists a credential's contexts.
 * GetCollectionByExtendSh returns nothing and works on a list the caller supplies, within a
 * context and scope.
 */
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Metadata.Entities.Contexts;
using Prirenor.Metadata.Entities;
using PrireNor.Defs;
using PrireNor.PAL;

namespace PrireNor.Web.Interfaces.Entities
{
    /// <summary>
    /// Service to filter the data with the stakeholders
    /// </summary>
    public interface IStakeholderContext
    {
        IEnumerable<T> GetContextByStakeholder<T>(ICredential credential, IEnumerable<T> listObjects, Objects type);
        void GetCollectionByExtendSh<T>(Context context, List<T> listExtendEntity, IScopeable scope, Objects type, ICredential credential);
        object GetValueList<T>(List<T> entityFacts, Objects type, RelatedObject item);
        IEnumerable<Context> GetUserContexts(ICredential credential);
    }
}
