using System;
using System.Collections.Generic;
using PrireNor.Defs;
using PrireNor.WFES.ProcessEngine.AdhocProcesses;
using PrireNor.WFES.ProcessEngine.AdhocProcesses.Service;
using Prirenor.Metadata.Process.AdHoc;
using Xunit;

namespace PrireNor.WFES.Tests
{
    /// <summary>
    /// Live (ad hoc) processes: who may work on one, as its owner keeps it in its collaboration.
    /// Seams: the collaboration store and the live process engine.
    /// </summary>
    [Collection("Settings")]
    public class LiveProcessTests
    {
        // The owner saves the collaboration without a collaborator list: the stored collaborators
        // are cleared and the collaboration is saved; the missing list used to throw.
        [Fact]
        public void ACollaborationWithoutACollaboratorListIsSaved()
        {
            var process = new AdhocProcess { Id = Guid.NewGuid(), DisplayName = "Trips", UserCreatorId = 5, State = ProcessState.Draft };
            var stored = new AdhocCollaboration { Owner = 5, Collaborators = new List<int> { 7 } };
            var repository = new Fake<ILiveProcessSingleChildrenRepository<AdhocCollaboration>>().On("Get", a => stored);
            var engine = new Fake<ILiveProcessEngineClient>();
            var owner = new Fake<ICredential>().On("get_UserId", a => 5);
            FakeDatabase.Instance.Locate();

            new LiveProcessCollaborationService(repository.Object, engine.Object, null, null).SaveCollaboration(owner.Object, process, new AdhocCollaboration { Owner = 5 });

            Assert.Null(stored.Collaborators);
            Assert.Contains(engine.Calls, c => c.StartsWith("ExecuteChangeSet("));
        }
    }
}
