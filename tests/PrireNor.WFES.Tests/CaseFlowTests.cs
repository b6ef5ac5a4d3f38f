/*
 * Drives case creation and work item performing through CWorkflowManager against FakeDatabase,
 * then checks the INSERT and UPDATE statements it records. The constructor scripts the database.
 * Scalar answers version and radNumber lookups. Services supplies a key generator and an
 * assignation manager with no assignees. Answer picks each reader's table by SQL substring: case,
 * workflow class, work items, transitions, configuration and tasks. Transitions exist only from
 * tasks 31 and 32, and task 31 alone is of Start type, so a new case passes the Start task and
 * stops at task 32.
 */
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
    /// Case creation and work-item perform through CWorkflowManager, down to the SQL the case
    /// store receives: workflow 7 (class 6) runs Start task 31 -> user task 32 -> user task 33; new
    /// cases get id 14, new work items 41, 42, ...
    /// </summary>
    [Collection("Settings")]
    public class CaseFlowTests : IDisposable
    {
        private readonly FakeDatabase _db = FakeDatabase.Instance;
        /// <summary>
        /// These are the rows returned for VWBA_WFE_WORKITEM queries. The array is empty unless a
        /// test fills it.
        /// </summary>
        private object[][] _workItems = new object[0][];
        /// <summary>
        /// The key generator increments this before returning it, so new work items get 41, 42 and
        /// so on.
        /// </summary>
        private long _lastWorkItem = 40;

        public CaseFlowTests()
        {
            _db.Reset();
            // PrirenorInfo lookups return "2.0" for the Version key, "40" for Build and "0" for
            // any other key. A "SELECT radNumber" returns "R-14", and anything else returns null.
            _db.Scalar = s => s.Sql.Contains("FROM PrirenorInfo") ? ((string)s.Parameters["@key"] == "Version" ? "2.0" : (string)s.Parameters["@key"] == "Build" ? "40" : "0") : s.Sql.Contains("SELECT radNumber") ? "R-14" : null;
            // A "WFCASE" key is always 14. Any other key name takes the next work item number.
            _db.Services[typeof(Prirenor.Interfaces.Persistence.IKeyGenerator)] = new Fake<Prirenor.Interfaces.Persistence.IKeyGenerator>().On("GetKey", a => a[0] as string == "WFCASE" ? 14L : ++_lastWorkItem).Object;
            _db.Services[typeof(PrireNor.WFES.ProcessEngine.Assignations.IAssignationManager)] = new Fake<PrireNor.WFES.ProcessEngine.Assignations.IAssignationManager>().On("GetActiveAssignees", a => new System.Collections.Generic.List<PrireNor.Organization.CUser>()).Object;
            // The first matching Contains wins, so a statement that matches several branches gets
            // the earlier table. Unmatched statements get null.
            _db.Answer = s =>
                s.Sql.Contains("FROM VWBA_WFE_WFCASE") ? Table(
                    "idCase casCreationDate casSolutionDate priority severity idWorkflow idCreatorUser idCaseManager idCaseState idParentCase idParentTask idParentWorkItem radNumber idSubProcType casExtEstimatedSolutionDate CaseClosed idCasePath ancestorPath amount idOrg idCaseAccess caseGUID GuidPlan guidAdhocProcess",
                    new object[] { 14, new DateTime(2026, 3, 1), new DateTime(2026, 3, 9), 2, 2, 7, 5, 5, (int)EProcessState.Running, DBNull.Value, DBNull.Value, DBNull.Value, "R-14", (int)ESubProcessType.None, DBNull.Value, false, DBNull.Value, "2", 0m, 1, DBNull.Value, Guid.NewGuid().ToString(), DBNull.Value, DBNull.Value }) :
                (s.Sql.Contains("FROM WFCLASS, WORKFLOW") || s.Sql.Contains("FROM WFCLASS, VWBA_WORKFLOW")) ? Table(
                    "idWorkflow guidworkflow idWfClass wfClsName wfClsDisplayName wfClsDescription wfClsHelpText wfClsDisplayOrder wfCreationDate idAllocPrinciple wfVersion wfActive wfEstimatedDuration idwfAccessType display wfExtEstimatedDuration idGlobalForm idSummaryForm formsVersion wfClsUseParentRadNumber wfSupportsScopes wfClsHelpURL wfCaseAccessType guidWFClass deleted",
                    new object[] { 7, Guid.NewGuid(), 6, "Claims", "Claims", "", "", 0, new DateTime(2026, 1, 1), DBNull.Value, "1", true, 480, DBNull.Value, true, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, false, false, "", DBNull.Value, Guid.NewGuid(), false }) :
                s.Sql.Contains("from WFCASE where idcase") ? Table(
                    "idCase casCreationDate casSolutionDate radNumber ancestorPath amount idOrg caseGUID",
                    new object[] { 14, new DateTime(2026, 3, 1), DBNull.Value, "", "2", 0m, DBNull.Value, Guid.NewGuid().ToString() }) :
                s.Sql.Contains("FROM VWBA_WFE_WORKITEM") ? Table("idWorkItem idCase idTask idWorkItemState wiEntryDate wiDuration wiEstimatedSolutionDate idParentWorkItem wiSubProcMICurrCount wiSubProcMICountToWaitFor wiMultiInstanceEnded idDeferredByWorkItem idWorkItemScope wiParentMIId guidWorkitem guidActivity guidAdhocTask isShared", _workItems) :
                s.Sql.Contains("idTransitionType = 1") && (int)s.Parameters["@idTaskFrom"] < 33 ? Transition((int)s.Parameters["@idTaskFrom"]) :
                s.Sql.Contains("FROM WFCONFIG") ? Table("idWFConfig enableTaskLogging enablePropertyLogging enableAlarms enableNotifications", new object[] { 1, false, false, false, false }) :
                s.Sql.Contains("INSERT INTO WORKITEM") ? Table("guidWorkitem", new object[] { Guid.NewGuid() }) :
                s.Sql.Contains("FROM TASK WHERE TASK.idTask") ? Task((int)s.Parameters["@idTask"]) :
                s.Sql.Contains("FROM VWBA_TASK") && s.Sql.Contains("idTaskType = @idTaskType") ? Table("idTask", new object[] { 31 }) :
                null;
        }

        /// <summary>
        /// Builds the one transition of type 1 from a task to the next task. For example, task 31
        /// gives idTransition 131, named "to32", going to task 32 in workflow 7.
        /// </summary>
        private static System.Data.DataTable Transition(int idTaskFrom) => Table(
            "idTransition trName trDisplayName trDescription idTaskFrom idTaskTo idWorkflow guidTransition DiagramXPos DiagramYPos DiagramWidth DiagramHeight trDefaultOption idTransitionType dplyTransition trStartPort trEndPort idErrorCode",
            new object[] { 100 + idTaskFrom, "to" + (idTaskFrom + 1), "", "", idTaskFrom, idTaskFrom + 1, 7, Guid.NewGuid(), 0, 0, 0, 0, false, 1, false, 0, 0, DBNull.Value });

        private static System.Data.DataTable Task(int idTask)
        {
            var table = Table("idTask tskName tskDisplayName idTaskType allowReassign sendNotification deleted guidTask MultiInstanceXPath guidMultiInstanceExitRule idCaseXPath idForm idMultiInstanceExitMode idMultiInstanceFact idMultiInstanceGroupByAttrib idMultiInstanceProperty idSubProcMappingTypeI idSubProcMappingTypeO idSubProcType idSubWfClass idSubWorkflow idTaskMessage idTaskToSync idTransitionMessage isRollbackPoint isThrow sendAlarms tskAllowReleaseActivity tskAsynchTimeout tskCompensation tskCost tskDescription tskDuration tskEmbedded tskExtDuration tskHelpText tskIsAsynchTask tskMessageAfterProcess tskMobileAccess tskNumberOfRetries tskPriority tskRetryInterval tskScopeEnabled tskShowFeedBack tskTimerEventDuration tskTransactional tskURLHelp tskWaitDelay");
            var row = table.NewRow();
            // Every column starts as DBNull, so any task setting not assigned below reads as null.
            foreach (System.Data.DataColumn c in table.Columns) row[c] = DBNull.Value;
            row["idTask"] = idTask; row["tskName"] = "T" + idTask; row["tskDisplayName"] = "T" + idTask;
            // Only task 31 is the Start task. Tasks 32 and 33 are user tasks, so the flow stops at
            // them.
            row["idTaskType"] = idTask == 31 ? (int)ETaskType.Start : (int)ETaskType.UserInteraction;
            row["allowReassign"] = false; row["sendNotification"] = false; row["deleted"] = false; row["guidTask"] = Guid.NewGuid();
            table.Rows.Add(row);
            return table;
        }

        public void Dispose()
        {
            CSettingsFactory.Clean();
        }

        // Case creation reaches its initial task (it used to fail on a channel that no initial-task
        // query handled), leaves the Start task and stops at the first user task.
        [Fact]
        public void CreatingACaseInsertsItAndItsFirstWorkItem()
        {
            // Class 6 resolves to workflow 7 through the scripted WFCLASS row.
            var process = CWorkflowManager.WfManager.createProcessInstance(new CCredential("ana", "1"), 6, new System.Collections.Hashtable());

            Assert.Equal(14, process.Id);
            // Single also asserts that the case row is inserted exactly once.
            var insert = _db.Statements.Single(s => s.Sql.Contains("INSERT INTO WFCASE "));
            Assert.Equal(new object[] { 14, 7, (int)EProcessState.Running }, new[] { "@idCase", "@idWorkflow", "@idCaseState" }.Select(p => insert.Parameters[p]));
            // Work item inserts are the WORKITEM statements that carry both @idWorkItemState and
            // @idTask. There is one for Start task 31 and one for user task 32, and none for 33.
            Assert.Equal(new object[] { 31, 32 }, _db.Statements.Where(s => s.Sql.Contains("WORKITEM") && s.Parameters.ContainsKey("@idWorkItemState") && s.Parameters.ContainsKey("@idTask")).Select(s => s.Parameters["@idTask"]));
        }

        // While the scheduler's timer start event creates a case, its task (cached under STARTTIMER)
        // is the initial one: no initial-task query is made.
        [Fact]
        public void ACaseStartedByATimerBeginsAtTheTimersTask()
        {
            // The operation cache is registered before the STARTTIMER entry is added. The entry is
            // removed in finally so that later tests go through the initial-task query again.
            PrireNor.Cache.CCacheManager.RegisterOperationCache();
            PrireNor.Cache.CCacheManager.OperationCache.Add("STARTTIMER", "STARTTIMER", 31);
            try
            {
                CWorkflowManager.WfManager.createProcessInstance(new CCredential("ana", "1"), 6, new System.Collections.Hashtable());
            }
            finally
            {
                PrireNor.Cache.CCacheManager.OperationCache.Remove("STARTTIMER", "STARTTIMER");
            }

            // No VWBA_TASK statement is sent, because the cached task 31 is used as the initial
            // task.
            Assert.DoesNotContain(_db.Statements, s => s.Sql.Contains("FROM VWBA_TASK"));
            Assert.Equal(new object[] { 31, 32 }, _db.Statements.Where(s => s.Sql.Contains("WORKITEM") && s.Parameters.ContainsKey("@idWorkItemState") && s.Parameters.ContainsKey("@idTask")).Select(s => s.Parameters["@idTask"]));
        }

        // Performing the work item of task 32 closes it and creates the one of the next task.
        [Fact]
        public void PerformingAWorkItemMovesTheCaseToTheNextTask()
        {
            // One active work item, 40, for task 32 of case 14. Its 18 values follow the column
            // order of the VWBA_WFE_WORKITEM table in the constructor.
            _workItems = new[] { new object[] { 40L, 14, 32, (int)EWorkItemState.Active, new DateTime(2026, 3, 1), 0, new DateTime(2026, 3, 2), DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, 0L, DBNull.Value, Guid.NewGuid(), DBNull.Value, DBNull.Value, false } };

            CWorkflowManager.WfManager.doWorkItem(new CCredential("ana", "1"), 14, 32);

            // Convert.ToInt64 makes the check hold whether the bound id is boxed as an int or a
            // long.
            Assert.Equal(40L, Convert.ToInt64(_db.Statements.Single(s => s.Sql.Contains("SET wiCLOSED = 1")).Parameters["@idWorkItem"]));
            var created = _db.Statements.Single(s => s.Sql.Contains("CreateWorkitem_"));
            // The new work item takes key 41, the first key after 40. Task 33 comes from
            // Transition(32).
            Assert.Equal(new object[] { 41L, 14, 33 }, new[] { "@idWorkItem", "@idCase", "@idTask" }.Select(p => p == "@idWorkItem" ? (object)Convert.ToInt64(created.Parameters[p]) : created.Parameters[p]));
        }
    }
}
