/*
 * Wraps metadata writes in one change set that lives only for a single call. ExecuteChangeSet
 * registers an operation cache, creates a change set and stores it there, runs the caller's
 * action, and then commits. While the action runs, SaveWithOperationalChangeSet and
 * DeleteWithOperationalChangeSet read that same change set back from the operation cache and
 * attach their writes to it. The operation cache is unregistered in a finally block, so the stored
 * change set does not outlast the call.
 */
using System;
using System.Linq;
using LanguageExt;
using LanguageExt.UnsafeValueAccess;
using Prirenor.Catalog.Interfaces;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Process.AdHoc;
using PrireNor.Cache;
using PrireNor.WFES.ProcessEngine;
using PrireNor.WFES.ProcessEngine.AdhocProcesses.Service;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.Repository
{
    public static class AdhocMetadataManagerExtensions
    {
        /// <summary>
        /// The same string serves as both region and key when the change set is stored in, and read
        /// from, the operation cache.
        /// </summary>
        private const string ChangeSetInstancePrefix = "IChangeSetInstance";

        /// <summary>
        /// The body runs only when the returned Try is invoked. The order is: create and store the
        /// change set, run the action, retag its delete entries, commit.
        /// </summary>
        private static readonly
        Func<IMetadataManager, Action, Try<Unit>> _changesetFunc = (m, a) =>
            new (() =>
            {
                var changeSet = CreateChangeSetAndSaveOperationCache(m);

                a();
                // This runs after the action so that the delete entries the action recorded are
                // already in changeSet.Actions.
                SetUserGroupActionToChangeSet(a, changeSet);

                m.Commit(changeSet);
                return Prelude.unit;
            });

        private const string LiveProcessUserGroupAction = "UserGroup";
        private const string DeleteAction = "delete";

        public static void ExecuteChangeSet(this IMetadataManager metadataManager, Action action, Action success = null,
            Action fail = null)
        {
            try
            {
                // This must happen before the Try runs, because
                // CreateChangeSetAndSaveOperationCache writes into CCacheManager.OperationCache.
                CCacheManager.RegisterOperationCache();

                // BiMap calls success after a commit that completes, and calls fail when any step
                // throws. In the fail case the exception is rethrown, so the caller still sees the
                // error.
                var result = _changesetFunc(metadataManager, action)
                    .BiMap(u =>
                        {
                            success?.Invoke();
                            return u;
                        },
                        e =>
                        {
                            fail?.Invoke();
                            throw e;
                        });

                // The Try is lazy, so this is the call that actually executes the change set and
                // surfaces any failure.
                result.IfFailThrow();
            }
            finally
            {
                CCacheManager.UnregisterOperationCache();
            }
        }

        private static IChangeSet CreateChangeSetAndSaveOperationCache(IMetadataManager metadataManager)
        {
            var changeSet = metadataManager.CreateChangeSet();
            CCacheManager.OperationCache.Add(ChangeSetInstancePrefix, ChangeSetInstancePrefix, changeSet);
            return changeSet;
        }

        private static void SetUserGroupActionToChangeSet(Action a, IChangeSet changeSet)
        {
            // The retagging applies only when the action's delegate target is a type whose full
            // name contains LiveProcessUserGroupService's full name. Every entry whose Action
            // equals "delete" then gets Type set to "UserGroup".
            if (a.Target.GetType().FullName
                    .Contains(typeof(LiveProcessUserGroupService).FullName)
                && changeSet.Actions is not null)
            {
                changeSet.Actions
                    .FindAll(action => action.Action.Equals(DeleteAction))
                    .ForEach(action => action.Type = LiveProcessUserGroupAction);
            }
        }

        private static IChangeSet? GetChangeSetInstance(IMetadataManager metadataManager)
        {
            // When no IChangeSet is stored under the key, this returns null, for example when it
            // is called outside ExecuteChangeSet.
            var changeSet = ((CCacheManagerBase) CCacheManager.OperationCache).GetData(ChangeSetInstancePrefix, ChangeSetInstancePrefix);

            return changeSet as IChangeSet;
        }

        /// <summary>
        /// Meant to be called from inside an ExecuteChangeSet action, so that the save joins that
        /// call's change set.
        /// </summary>
        public static void SaveWithOperationalChangeSet<TMetadataObject>(this IMetadataManager metadataManager,
            TMetadataObject obj)
        {
            metadataManager.Save(obj, GetChangeSetInstance(metadataManager));
        }

        public static void DeleteWithOperationalChangeSet(this IMetadataManager metadataManager, Guid id)
        {
            metadataManager.Delete(id, GetChangeSetInstance(metadataManager));
        }
    }
}
