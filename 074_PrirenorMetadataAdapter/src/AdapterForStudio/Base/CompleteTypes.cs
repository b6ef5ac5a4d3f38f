/*
 * Fills in the missing type of change set actions by looking up each object's type in the catalog
 * table. Complete splits every untyped action into one typed action per id, using GetType for the
 * database lookup. It then rewrites the action list of the same change set it was given and
 * returns that instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.MD.Persistence;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class CompleteTypes : ICompleteTypes
    {
        private readonly IDataProviderFactory _dataProviderFactory;

        public CompleteTypes(IDataProviderFactory dataProviderFactory)
        {
            _dataProviderFactory = dataProviderFactory;
        }

        public ChangeSet Complete(ChangeSet changeSet)
        {
            var actions = new List<ChangeSetAction>();

            foreach (var changeSetAction in changeSet.Actions)
            {
                // An untyped action with an empty id list yields nothing. If no action was
                // expanded, the change set is returned untouched.
                if (string.IsNullOrEmpty(changeSetAction.Type))
                {
                    // The stored number is cast to the Objects enum and written by name. A number
                    // with no enum member comes out as its digits.
                    actions.AddRange(changeSetAction.Ids.Select(id => new ChangeSetAction
                    {
                        Action = changeSetAction.Action,
                        Type = ((Objects) GetType(id)).ToString(),
                        Id = id
                    }));
                }
            }

            if (actions.Any())
            {
                // Once any action was expanded, every untyped delete action is dropped from the list,
                // typed ones are kept, and only then are the new actions appended.
                changeSet.Actions =
                    changeSet.Actions.Where(
                        action =>
                            !string.IsNullOrEmpty(action.Type) ||
                            string.Compare(action.Action, "delete", StringComparison.InvariantCultureIgnoreCase) != 0)
                        .ToList();
                // Expanded actions are appended, so they end up after all kept actions.
                changeSet.Actions.AddRange(actions);
            }

            return changeSet;
        }

        /// <summary>
        /// Single quotes in the id are doubled before it is placed inside the SQL literal. A null
        /// id becomes an empty literal, and a null scalar result converts to 0.
        /// </summary>
        private int GetType(string id)
        {
            return
                Convert.ToInt32(
                    _dataProviderFactory.GetDataProvider()
                        .RunQueryScalar(string.Format("SELECT OBJTYPE FROM BABIZAGICATALOG WHERE GUIDOBJECT ='{0}'",
                            id == null ? null : id.Replace("'", "''"))));
        }
    }
}
