/*
 * Contract for a list of ChangeSetAction items that callers can reach directly through Actions or
 * change through the add and clear methods.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog.Entities;

namespace Prirenor.Catalog.Interfaces
{
    public interface IChangeSet
    {
        List<ChangeSetAction> Actions { get; set; }

        void AddAction(ChangeSetAction action);
        void AddActions(List<ChangeSetAction> actions);
        void ClearActions();
        /// <summary>
        /// Looks up the action recorded for the given object id.
        /// </summary>
        ChangeSetAction GetAction(Guid objectId);
    }
}
