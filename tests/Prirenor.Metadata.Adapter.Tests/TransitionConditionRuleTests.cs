/*
 * Maps a flow-element catalog object into a TransitionRelational and checks the one
 * TRANSITIONCONDITION row it produces for each condition type. Condition builds the flow's content
 * with the same source and target tasks every time and appends only the condition text under test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.AdapterPostDeployment;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.BusinessRules.Rules;
using Xunit;

namespace Prirenor.Metadata.Adapter.Tests
{
    /// <summary>
    /// A deployed process's sequence flows become TRANSITION rows with their TRANSITIONCONDITION:
    /// a flow without a condition, or with an expression that names no rule, runs the built-in True
    /// rule (114's table, whose guid 081 answers with its own True rule); the default flow is the else
    /// branch and has none.
    /// </summary>
    public class TransitionConditionRuleTests
    {
        /// <summary>
        /// GetId gives ids 1, 2, 3 in first-seen order for each guid and table-type pair, and
        /// repeats the same id on later lookups. GetIdIfExists never returns null, so every guid
        /// counts as already known.
        /// </summary>
        private class GuidIds : IRelationGuidId
        {
            private readonly Dictionary<Tuple<Guid, TableType>, int> _ids = new Dictionary<Tuple<Guid, TableType>, int>();
            public int GetId(Guid id, TableType tableType) { var key = Tuple.Create(id, tableType); if (!_ids.ContainsKey(key)) _ids[key] = _ids.Count + 1; return _ids[key]; }
            public int? GetIdIfExists(Guid guid, TableType tableType) { return GetId(guid, tableType); }
            public void Reset() { _ids.Clear(); }
        }

        private static readonly Guid Workflow = Guid.NewGuid();
        private static readonly Guid TaskFrom = Guid.NewGuid();
        private static readonly Guid TaskTo = Guid.NewGuid();

        private static TransitionConditionRelational Condition(string condition)
        {
            // The content is written with unquoted keys and single quotes. The condition text goes
            // right before the closing brace, so it is either empty or starts with a comma.
            var flow = new CatalogObject(Guid.NewGuid(), Workflow, "Flow", Objects.FlowElement, false, 1)
            {
                Content = "{ sourceRef: { baref: { ref: '" + TaskFrom + "' } }, targetRef: { baref: { ref: '" + TaskTo + "' } }" + condition + " }"
            };
            // Only the id source is supplied; the remaining constructor arguments are null.
            var util = new RelationalObjectUtil(new GuidIds(), null, null, null, null, null, null);
            // Only the source task is placed in the catalog dictionary; the target task is not.
            util.SetCatalogDictionary(new Dictionary<Guid, CatalogObject> { { TaskFrom, new CatalogObject(TaskFrom, Workflow, "Task", Objects.Task, false, 1) { Content = "{}" } } });
            var transition = new TransitionRelational();

            transition.MapFromCatalog(flow, util);

            // Single fails unless mapping produced exactly one condition row.
            return transition.TransitionConditions.Single();
        }

        /// <summary>
        /// Covers both a flow with no condition and one whose Expression condition names no rule;
        /// both must get the True rule and not be the else branch.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData(", conditionType: 'Expression'")]
        public void FlowWithoutARuleRunsTheBuiltInTrueRule(string condition)
        {
            var row = Condition(condition);

            Assert.Equal(SystemRule.TRUE_GUID, row.guidRule);
            Assert.False(row.isElse);
        }

        [Fact]
        public void DefaultFlowIsTheElseBranchWithoutRule()
        {
            // A Default condition makes the flow the else branch: no rule guid and isElse set.
            var row = Condition(", conditionType: 'Default'");

            Assert.Null(row.guidRule);
            Assert.True(row.isElse);
        }
    }
}
