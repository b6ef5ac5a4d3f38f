/*
 * Gets the ids of objects that already exist for a change set's merge actions, then rewrites each
 * ChangeSetAction using that id list.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog.Entities;

namespace Prirenor.MD.PersistenceServices.Catalog
{
    internal interface IMergeActionsParser
    {
        List<Guid> GetMergeExistingObjectsIds(ChangeSet changeSet);

        ChangeSetAction GetParsedAction(ChangeSetAction changeSetAction, List<Guid> mergeActionsExintingObjects);
    }
}
