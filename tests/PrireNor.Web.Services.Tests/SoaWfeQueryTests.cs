/*
 * Runs CWFEQuery against the shared FakeDatabase. Its Answer decides what each SQL statement
 * returns, and its Statements records every statement run together with its parameters. The
 * process-definition read joins WORKFLOW and WFCLASS, takes the class display name from the
 * resource catalog's GetStringMetadata and maps the row into the result object. An exception while
 * reading leaves the result at its defaults with ErrorMsg set. Each test resets the database, the
 * SOA settings cache and the located catalog.
 */
using System;
using System.Linq;
using PrireNor.Defs.AppDomains.Interfaces;
using Xunit;
using static FakeDatabase;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// WFE query SOA: CWFEQuery reads process definitions and cases from the database and
    /// answers them as its XML result objects; a failure is reported in the result's ErrorMsg.
    /// </summary>
    public class SoaWfeQueryTests : IDisposable
    {
        private readonly FakeDatabase _db = FakeDatabase.Instance;
        private readonly Fake<IResourceCatalog> _resources = new Fake<IResourceCatalog>();

        public SoaWfeQueryTests()
        {
            _db.Reset();
            SoaSettings.ForTheCache();
            _db.Locate();
            _db.Services[typeof(IResourceCatalog)] = _resources.Object;
        }

        public void Dispose() => SoaSettings.ForTheCache();

        [Fact]
        public void GetProcDefInfoAnswersTheProcessDefinition()
        {
            var guidClass = Guid.NewGuid();
            // Only this class's DisplayName gets a translation; any other request gets its third
            // argument back.
            _resources.On("GetStringMetadata", a => (Guid)a[0] == guidClass && (string)a[1] == "DisplayName" ? "Reclamos" : a[2]);
            // Only the WORKFLOW/WFCLASS statement gets the table, and any other statement gets
            // null. The first string is the space-separated column list, followed by one row of
            // values in the same order.
            _db.Answer = s => s.Sql.Contains("FROM WORKFLOW, WFCLASS") ? Table(
                "idWFClass wfClsName wfClsDisplayName wfClsDescription wfClsHelpText wfClsDisplayOrder wfClsCreationDate idCategory idAllocPrinciple idwfAccessType guidWFClass idWorkflow wfVersion wfCreationDate wfEstimatedDuration guidWorkflow idGlobalForm idSummaryForm",
                new object[] { 2, "Claims", "Claims", "Claims handling", "", 1, new DateTime(2026, 1, 1), 7, 1, DBNull.Value, guidClass, 3, "1.0", new DateTime(2026, 2, 1), 480, Guid.NewGuid(), DBNull.Value, DBNull.Value }) : null;

            var info = new CWFEQuery().getProcDefInfo(3);

            Assert.Null(info.ErrorMsg);
            // The id is passed as the @iWorkflowId parameter rather than written into the SQL
            // text.
            Assert.Equal(3, _db.Statements.Single(s => s.Sql.Contains("FROM WORKFLOW, WFCLASS")).Parameters["@iWorkflowId"]);
            // The display name is the translated one, not the row's wfClsDisplayName, and the
            // DBNull idwfAccessType comes out as 0.
            Assert.Equal(new object[] { 2, "Claims", "Reclamos", 7, 1, 0, 3, "1.0", 480 },
                new object[] { info.WorkflowClassId, info.WorkflowClassName, info.WorkflowClassDisplayName, info.WorkflowClassCategoryId, info.WorkflowClassAllocPrinciple, info.WorkflowClassAccessType, info.WorkflowId, info.WorkflowVersion, info.WorkflowEstimatedDuration });
        }

        // A failure is answered in ErrorMsg of an empty result, never thrown to the SOAP client.
        [Fact]
        public void AFailureIsAnsweredInTheResult()
        {
            // Every statement throws.
            _db.Answer = s => throw new InvalidOperationException("database down");

            var info = new CWFEQuery().getProcDefInfo(3);

            Assert.NotEmpty(info.ErrorMsg);
            // The result keeps its defaults: 0 for numbers and null for strings.
            Assert.Equal(0, info.WorkflowId);
            Assert.Null(info.WorkflowClassName);
        }
    }
}
