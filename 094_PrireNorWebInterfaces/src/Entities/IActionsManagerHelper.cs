/*
 * Declares lookups of entity actions by action guid, by entity guid, by parent entity guid and
 * with inherited actions, plus validation of expression guids against a rule context.
 */
using System;
using System.Collections.Generic;
using Prirenor.Metadata.Entities.Actions;
using PrireNor.PAL;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.Entities.Model;

namespace PrireNor.Web.Interfaces.Entities
{
    /// <summary>
    /// This class define the end user methodos for interact whit action.
    /// </summary>
    public interface IActionsManagerHelper
    {
        /// <summary>
        /// Returns one bool for the whole list of expressions.
        /// </summary>
        bool ValidateExpressions(List<Guid> expressions, IXPathable ruleContext, ICredential credential);

        EntityAction GetEntityActionByGuidAction(Guid actionGuid);

        List<EntityActionVO> GetEntityActionsByEntityGuid(Guid entityGuid);

        IEnumerable<EntityAction> GetEntityActionByGuidEntityParent(Guid entityGuid);

        List<EntityActionVO> GetActionsWithHeritage(Guid entityGuid);
    }
}
