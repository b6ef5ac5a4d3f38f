/*
 * Checks the change-set helpers that the XPath extensions add to IMetadataManager.
 * RecordingCatalog is an in-memory IMetadataManager that logs each change-set, save and delete
 * call as a string in order. The tests compare that log to the expected sequence.
 * ExecuteWithOwnChangeSet wraps a single save in begin and commit. ExecuteChangeSet runs an action
 * between begin and commit, then calls success, or calls fail and rethrows when commit throws.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog.XPath.Extensions;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata;
using Prirenor.Metadata.Authentication.OAuth2;
using Prirenor.Metadata.Interfaces;
using Xunit;

namespace Prirenor.Catalog.XPath.Tests
{
    /// <summary>
    /// Saving catalog objects in a change set of their own (019's OAuth2 application store) and in
    /// the shared change set of ExecuteChangeSet.
    /// </summary>
    public class MetadataManagerExtensionsTests
    {
        [Fact]
        public void ObjectIsSavedInItsOwnCommittedChangeSet()
        {
            var catalog = new RecordingCatalog();
            var application = new OAuth2ServerApplication { Id = Guid.NewGuid(), ApplicationName = "portal" };

            catalog.ExecuteWithOwnChangeSet(application);

            // The save sits between begin and commit, and nothing else is logged.
            Assert.Equal(new[] { "begin", "save " + application.Id, "commit" }, catalog.Calls);
        }

        [Fact]
        public void ActionRunsInsideTheSharedChangeSetAndSuccessFollowsCommit()
        {
            var catalog = new RecordingCatalog();
            var id = Guid.NewGuid();

            catalog.ExecuteChangeSet(
                () => catalog.DeleteWithOperationalChangeSet(id),
                () => catalog.Calls.Add("success"),
                () => catalog.Calls.Add("fail"));

            // The delete issued by the action adds no begin or commit of its own, so it joins the
            // shared change set. "success" is logged only after the commit.
            Assert.Equal(new[] { "begin", "delete " + id, "commit", "success" }, catalog.Calls);
        }

        [Fact]
        public void FailingCommitRunsFailAndRethrows()
        {
            var catalog = new RecordingCatalog { FailOnCommit = true };

            // The assertion checks ToString rather than Message, so the commit's message is found
            // even if the rethrown exception wraps it.
            var error = Assert.ThrowsAny<Exception>(() =>
                catalog.ExecuteChangeSet(() => { }, () => catalog.Calls.Add("success"), () => catalog.Calls.Add("fail")));

            Assert.Contains("commit refused", error.ToString());
            // Commit is logged before it throws, then fail runs. The log holds no rollback.
            Assert.Equal(new[] { "begin", "commit", "fail" }, catalog.Calls);
        }

        private class RecordingCatalog : IMetadataManager
        {
            public List<string> Calls { get; } = new List<string>();

            public bool FailOnCommit { get; set; }

            public void BeginChangeSet() => Calls.Add("begin");

            /// <summary>
            /// The call is logged before the failure is raised, so a failing commit still shows in
            /// the log.
            /// </summary>
            public void CommitChangeSet()
            {
                Calls.Add("commit");
                if (FailOnCommit)
                {
                    throw new InvalidOperationException("commit refused");
                }
            }

            public void RollbackChangeSet() => Calls.Add("rollback");

            public void Save(MetadataObjectAdapter metadataObject) => Calls.Add("save " + metadataObject.Id);

            public void Delete(Guid id, bool checkReferences) => Calls.Add("delete " + id);

            /// <summary>
            /// The read members answer null, false or empty lists and log nothing; only change-set,
            /// save and delete calls are recorded.
            /// </summary>
            public T GetById<T>(Guid id, LoadType loadType) where T : MetadataObjectAdapter => null;

            public T GetById<T>(Guid id) where T : MetadataObjectAdapter => null;

            public bool ExistsById<T>(Guid id) where T : MetadataObjectAdapter => false;

            public List<T> GetByParentId<T>(Guid? parentId, LoadType loadType = LoadType.FullLoad) where T : MetadataObjectAdapter => new List<T>();

            public T GetByName<T>(string name, Guid? parentId, LoadType loadType) where T : MetadataObjectAdapter => null;

            public List<T> GetAll<T>(LoadType loadType) where T : MetadataObjectAdapter => new List<T>();
        }
    }
}
