/*
 * Builds a new change set holding only the actions whose Type the adapter handles, keeping their
 * original order. A type is accepted when it matches a fixed list of names compared in upper case,
 * or the name of one of the Objects values in _processTypes compared case-insensitively. Actions
 * of any other type are dropped. An input with no matching actions yields an empty change set, and
 * AdapterManagerForStudio then skips processing.
 */
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ChangeSetFilter : IChangeSetFilter
    {
        /// <summary>
        /// Matched by enum name, so "elementgraphicsinfo" is accepted as
        /// Objects.ElementGraphicsInfo.
        /// </summary>
        private readonly List<Objects> _processTypes;

        public ChangeSetFilter()
        {
            _processTypes = new List<Objects>()
            {
                Objects.Category,
                Objects.Diagram,
                Objects.Element,
                Objects.ElementAttachedEventActivationsBehavior,
                Objects.ElementCustomQuery,
                Objects.ElementCustomQueryUsageSummary,
                Objects.ElementElementLevels,
                Objects.ElementElementSources,
                Objects.ElementGraphicsInfo,
                Objects.Tariff
            };
        }

        public ChangeSet Filter(ChangeSet changeSet)
        {
            var adapterChangeSet = new ChangeSet();
            foreach (var changeSetAction in changeSet.Actions)
            {
                // Either check is enough to keep an action; Category appears in both lists, and
                // the overlap changes nothing.
                if (TypeValidate(changeSetAction) || ProcessTypeValidate(changeSetAction))
                {
                    adapterChangeSet.Actions.Add(changeSetAction);
                }
            }
            return adapterChangeSet;
        }

        /// <summary>
        /// Calls ToUpper on Type, so an action with a null Type throws NullReferenceException here,
        /// before the second check runs.
        /// </summary>
        private bool TypeValidate(ChangeSetAction action)
        {
            return action.Type.ToUpper() == "WORKCALENDAR"
                   || action.Type.ToUpper() == "HOLIDAYS"
                   || action.Type.ToUpper() == "CATEGORY"
                   || action.Type.ToUpper() == "APPLICATION"
                   || action.Type.ToUpper() == "SCOPEATTRIBUTES"
                   || action.Type.ToUpper() == "SCOPEITEMDEFINITION"
                   || action.Type.ToUpper() == "ENTITY"
                   || action.Type.ToUpper() == "ATTRIBUTE"
                   || action.Type.ToUpper() == "FACT"
                   || action.Type.ToUpper() == "ENTITYVALUE";
        }

        private bool ProcessTypeValidate(ChangeSetAction action)
        {
            // Converts each enum value to its name and compares ignoring case under the invariant
            // culture, avoiding the culture-dependent upper-casing used above.
            return _processTypes.Any(p => string.Compare(p.ToString(), action.Type, System.StringComparison.InvariantCultureIgnoreCase) == 0);
        }
    }
}
