/*
 * Reorders delete adapter actions into a fixed dependency sequence. Actions in neither list go
 * first, in their original order. Next come actions grouped by relational type in _types order,
 * then actions whose RelationalObjectForDelete type follows _catalogObjects. The constructor fills
 * both lists, and Process only reads them.
 */
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Catalog;
using Prirenor.Injection.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.AdapterForStudio.ApplicationsAndCategories.Entities;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class SortDeleteAdapterActions : ISortDeleteAdapterActions
    {
        /// <summary>
        /// Relational types appended after the unlisted actions, one group per entry, in this
        /// list's order.
        /// </summary>
        private List<Type> _types;
        /// <summary>
        /// Catalog kinds of RelationalObjectForDelete actions, appended last in this list's order.
        /// </summary>
        private List<Objects> _catalogObjects;

        public SortDeleteAdapterActions()
        {
            // Both fields are null on a new instance, so Load always runs here.
            if (_types == null)
            {
                Load();
            }
        }

        public List<AdapterAction> Process(List<AdapterAction> deleteAdapterActions)
        {
            List<AdapterAction> deleteAdapterActionsOrdered = new List<AdapterAction>();
            // The copy is taken before the removals, so the later passes still see every action.
            // The caller's own list is trimmed in place.
            List<AdapterAction> deleteAdapterActionsCloned = new List<AdapterAction>(deleteAdapterActions);
            deleteAdapterActions.RemoveAll(r => _types.Contains(r.RelationalType));
            // After both removals, the caller's list holds only actions in neither group.
            deleteAdapterActions.RemoveAll(r => IsEntityRelationalObject(r.RelationalObject));

            deleteAdapterActionsOrdered.AddRange(deleteAdapterActions);

            // Example: input [A other, B TaskRelational, C TransitionRelational, D Category
            // delete] gives [A, C, B, D]. An action matching both groups is added once per
            // matching pass.
            _types.ForEach(type => 
            {
                deleteAdapterActionsOrdered.AddRange(deleteAdapterActionsCloned.FindAll(action=>action.RelationalType == type));
            });

            _catalogObjects.ForEach(type =>
            {
                deleteAdapterActionsOrdered.AddRange(deleteAdapterActionsCloned.FindAll(action =>
                {
                    // Actions whose relational object is not a RelationalObjectForDelete never
                    // match a catalog kind.
                    RelationalObjectForDelete relationalObject = action.RelationalObject as RelationalObjectForDelete;
                    if (relationalObject == null)
                    {
                        return false;
                    }
                    return relationalObject.Type == type;
                }));
            });
            return deleteAdapterActionsOrdered;
        }

        private void Load()
        {
            _types = new List<Type>()
            {
                typeof(TransitionRelational) ,
                typeof(BaMultiInstanceGroupRelational),
                typeof(BaMultiInstancePropertyRelational),
                typeof(TaskRelational),
                typeof(FunctionalAreaPositionRelational),
                typeof(PhaseRelational),
                typeof(WorkflowRelational),
                typeof(WfClassRelational)
            };

            _catalogObjects = new List<Objects>()
            {
                Objects.WORKFLOW_ITEM_DIAGRAM ,
                Objects.WORKFLOW_ITEM_DIAGRAM_LINK,
                Objects.Action,
                Objects.Category
            };

        }

        private bool IsEntityRelationalObject(IRelationalObject relationalObject)
        {
            RelationalObjectForDelete relationalObj = relationalObject as RelationalObjectForDelete;
            return relationalObj != null && _catalogObjects.Contains(relationalObj.Type);
        }
    }
}
