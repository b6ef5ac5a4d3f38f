/*
 * Checks that the process definition manager turns the workflow engine's task, transition and
 * transition-point rows into diagram JSON. The test scripts the fake database's Answer to return
 * hand-built tables chosen by the SQL text, then reads both the JSON and the recorded statements.
 * Rows<T> builds those tables from the Column attributes on the mapped entity types, so the test
 * rows carry the same column names the mapping reads. ReportHelperTests reuses it.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using PrireNor.Analysis.ClientFacade.Reports;
using Xunit;

namespace PrireNor.Analysis.ClientFacade.Tests
{
    /// <summary>
    /// The process viewer of the reports (072's GetProcessGraphicInfo, through the process
    /// definition manager) reads the process's diagram from the workflow engine's definition tables.
    /// </summary>
    public class ProcessDefinitionTests
    {
        private readonly FakeDatabase _db = FakeDatabase.Instance;
        private static readonly Guid Start = Guid.NewGuid(), Review = Guid.NewGuid(), Flow = Guid.NewGuid();

        public ProcessDefinitionTests() { _db.Reset(); }

        private IProcessDefinitionManager Manager => (IProcessDefinitionManager)_db.Injector.Resolve(typeof(IProcessDefinitionManager));

        [Fact]
        public void TheDiagramHasEachTasksBoundsAndEachTransitionsPointsInOrder()
        {
            // The diagram view is tested before VWBA_TRANSITION because its name contains that
            // one. The transition branch also skips any SQL naming CONDITION, and any other query
            // gets null.
            _db.Answer = sql => sql.Contains("VWBA_TASK")
                ? Rows<Prirenor.BusinessEntities.Processes.Task>(
                    new object[] { "idTask", 1, "guidTask", Start, "idTaskType", 104, "DiagramXPos", 10, "DiagramYPos", 20, "DiagramWidth", 30, "DiagramHeight", 30, "idWorkflow", 12 },
                    new object[] { "idTask", 2, "guidTask", Review, "idTaskType", 128, "DiagramXPos", 100, "DiagramYPos", 20, "DiagramWidth", 90, "DiagramHeight", 60, "idWorkflow", 12 })
                : sql.Contains("VWBA_TRANSITIONDIAGRAM")
                ? Rows<Prirenor.BusinessEntities.Processes.TransitionPoint>(
                    new object[] { "idTransitionDiagram", 2, "idTransition", 5, "DiagramXPos", 100, "DiagramYPos", 50, "DiagramOrder", 2 },
                    new object[] { "idTransitionDiagram", 1, "idTransition", 5, "DiagramXPos", 40, "DiagramYPos", 35, "DiagramOrder", 1 })
                : sql.Contains("VWBA_TRANSITION") && !sql.Contains("CONDITION")
                ? Rows<Prirenor.BusinessEntities.Processes.Transition>(new object[] { "idTransition", 5, "guidTransition", Flow, "idTaskFrom", 1, "idTaskTo", 2, "idWorkflow", 12 })
                : null;

            var diagram = JObject.Parse(Manager.GetProcessGraphicInfoDefinition(12));

            Assert.Equal("D_Id_12", (string)diagram["id"]);
            var elements = (JArray)diagram["bpmnPlane"]["diagramElements"];
            // Tasks come first, in their row order, then the single transition.
            Assert.Equal(new[] { Start.ToString(), Review.ToString(), Flow.ToString() }, elements.Select(e => (string)e["bpmnElement"]));
            var bounds = elements[1]["bounds"];
            Assert.Equal("100 20 90 60", string.Join(" ", new[] { "x", "y", "width", "height" }.Select(p => bounds[p])));
            Assert.Equal("40,35 100,50", string.Join(" ", elements[2]["waypoints"].Select(p => p["x"] + "," + p["y"])));
            // The workflow id, 12, also reaches the task query as its @idWorkflow parameter.
            Assert.Equal("12", Convert.ToString(_db.Statements.First(s => s.Sql.Contains("VWBA_TASK")).Parameters["@idWorkflow"]));
        }

        /// <summary>Rows of a mapped definition table: a column for each mapped property, the given values by name.</summary>
        internal static System.Data.DataTable Rows<T>(params object[][] rows)
        {
            var table = new System.Data.DataTable("T");
            foreach (var property in typeof(T).GetMembers())
            {
                // Matches by the attribute's type name, so any attribute class named
                // ColumnAttribute counts, whatever its namespace. Members without one add no
                // column.
                var column = property.GetCustomAttributes(true).FirstOrDefault(a => a.GetType().Name == "ColumnAttribute");
                // Every column is typed object, so values keep the CLR types given (int, Guid). A
                // mapped column that no row sets holds DBNull.
                if (column != null) table.Columns.Add((string)column.GetType().GetProperty("Name").GetValue(column), typeof(object));
            }

            foreach (var values in rows)
            {
                var row = table.NewRow();
                // Values come as name/value pairs. An odd count throws IndexOutOfRangeException,
                // and a name with no mapped column throws ArgumentException from the DataRow
                // indexer.
                for (int i = 0; i < values.Length; i += 2) row[(string)values[i]] = values[i + 1];
                table.Rows.Add(row);
            }

            return table;
        }
    }
}
