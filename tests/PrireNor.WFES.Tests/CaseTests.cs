using System;
using System.Linq;
using PrireNor.Authentication;
using PrireNor.Defs;
using Prirenor.Settings;
using Xunit;
using static FakeDatabase;

namespace PrireNor.WFES.Tests
{
    /// <summary>
    /// Case and work-item operations through CWorkflowManager, down to the SQL the case store
    /// receives. The database is of version 2.0 build 40 (no extended solution dates), case 12 of
    /// workflow 3 is running.
    /// </summary>
    [Collection("Settings")]
    public class CaseTests : IDisposable
    {
        private readonly FakeDatabase _db = FakeDatabase.Instance;
        private static readonly Guid CaseGuid = Guid.NewGuid();

        public CaseTests()
        {
            _db.Reset();
            _db.Scalar = s => s.Sql.Contains("FROM PrirenorInfo") ? ((string)s.Parameters["@key"] == "Version" ? "2.0" : (string)s.Parameters["@key"] == "Build" ? "40" : "0") : null;
            _db.Answer = s =>
                s.Sql.Contains("FROM VWBA_WFE_WFCASE") ? Table(
                    "idCase casCreationDate casSolutionDate priority severity idWorkflow idCreatorUser idCaseManager idCaseState idParentCase idParentTask idParentWorkItem radNumber idSubProcType casExtEstimatedSolutionDate CaseClosed idCasePath ancestorPath amount idOrg idCaseAccess caseGUID GuidPlan guidAdhocProcess",
                    new object[] { 12, new DateTime(2026, 3, 1), new DateTime(2026, 3, 9), 2, 2, 3, 5, 5, (int)EProcessState.Running, DBNull.Value, DBNull.Value, DBNull.Value, "R-12", (int)ESubProcessType.None, DBNull.Value, false, DBNull.Value, "", 150m, 1, DBNull.Value, CaseGuid.ToString(), DBNull.Value, DBNull.Value }) :
                (s.Sql.Contains("FROM WFCLASS, WORKFLOW") && !s.Sql.Contains("idWorkflow = 9")) ? Table(
                    "idWorkflow guidworkflow idWfClass wfClsName wfClsDisplayName wfClsDescription wfClsHelpText wfClsDisplayOrder wfCreationDate idAllocPrinciple wfVersion wfActive wfEstimatedDuration idwfAccessType display wfExtEstimatedDuration idGlobalForm idSummaryForm formsVersion wfClsUseParentRadNumber wfSupportsScopes wfClsHelpURL wfCaseAccessType guidWFClass deleted",
                    new object[] { 3, Guid.NewGuid(), 2, "Claims", "Claims", "", "", 0, new DateTime(2026, 1, 1), DBNull.Value, "1", true, 480, DBNull.Value, true, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, false, false, "", DBNull.Value, Guid.NewGuid(), false }) :
                null;
        }

        public void Dispose()
        {
            CSettingsFactory.Clean();
        }

        // On databases without extended solution dates the definition's SELECT list lacked the comma
        // after wfEstimatedDuration and the case UPDATE ended its SET list with a comma before WHERE.
        [Fact]
        public void SuspendingACaseStoresItsNewState()
        {
            CWorkflowManager.WfManager.suspendProcessInstance(new CCredential("ana", "1"), 12, EProcessSuspendResumeOptions.OnlyProcess);

            Assert.Contains("WORKFLOW.wfEstimatedDuration , WORKFLOW.wfSupportsScopes", _db.Statements.Single(s => s.Sql.Contains("FROM WFCLASS, WORKFLOW")).Sql);
            var update = _db.Statements.Single(s => s.Sql.Contains("UPDATE WFCASE"));
            Assert.Matches(@"duration = @duration\s+WHERE idCase = @idCase", update.Sql);
            Assert.Equal(new object[] { (int)EProcessState.Suspended, 480, 12 }, new[] { "@idCaseState", "@duration", "@idCase" }.Select(p => update.Parameters[p]));
        }

        // A case of a process with no usable definition is refused with the definition's error;
        // both paths used to fail on a null reference (the definition's name, then the name of
        // the case that was never created) and hide it.
        [Theory]
        [InlineData(0, "Process definition does not exist")]
        [InlineData(9, "Process Definition (id:9) does not exist")]
        public void CreatingACaseOfAMissingDefinitionReportsIt(int idWorkflow, string message)
        {
            var credential = new CCredential("ana", "1");

            var ex = Assert.ThrowsAny<Exception>(() => idWorkflow == 0
                ? CWorkflowManager.WfManager.createProcessInstance(credential, 2, new System.Collections.Hashtable())
                : CWorkflowManager.WfManager.createProcessInstance(credential, 2, new System.Collections.Hashtable(), idWorkflow));

            Assert.Equal(message, ex.Message);
        }
    }
}
