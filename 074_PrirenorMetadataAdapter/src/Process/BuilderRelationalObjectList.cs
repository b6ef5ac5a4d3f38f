/*
 * Flattens a list of relational workflow objects into one list, grouped by table kind. It walks a
 * fixed table-to-type map and, for each table, either picks the input objects of the matching
 * runtime type or pulls child objects out of parent objects in the input. Configs, functional
 * areas, multi-instance properties and groups, transition conditions and transition diagrams are
 * read from their parents rather than taken from the input list. The builder holds no state beyond
 * the map filled in its constructor, so one instance can serve every call under its singleton
 * registration.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Prirenor.Metadata.Adapter.Process
{
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class BuilderRelationalObjectList : IBuilderRelationalObjectList
    {
        /// <summary>
        /// Maps each table kind to the relational type collected for it; the enumeration of this
        /// map sets the order of groups in the result, and a table absent from it is never emitted.
        /// </summary>
        readonly Dictionary<RelationalTable, Type> _types;

        public BuilderRelationalObjectList()
        {
            _types = new Dictionary<RelationalTable, Type>
            {
                {RelationalTable.WfClass, typeof(WfClassRelational)},
                {RelationalTable.WfConfig, typeof(WfConfigRelational)},
                {RelationalTable.Workflow, typeof(WorkflowRelational)},
                {RelationalTable.Phase, typeof(PhaseRelational)},
                {RelationalTable.FunctionalArea, typeof(FunctionalAreaRelational)},
                {RelationalTable.FunctionalAreaPosition, typeof(FunctionalAreaPositionRelational)},
                {RelationalTable.BaMultiInstanceProperty, typeof(BaMultiInstancePropertyRelational)},
                {RelationalTable.Task, typeof(TaskRelational)},
                {RelationalTable.BaMultiInstanceGroup, typeof(BaMultiInstanceGroupRelational)},
                {RelationalTable.Transition, typeof(TransitionRelational)},
                {RelationalTable.TransitionCondition, typeof(TransitionConditionRelational)},
                {RelationalTable.TransitionDiagram, typeof(TransitionDiagramRelational)},
                {RelationalTable.BaWfClassEntity, typeof(BaWfClassEntityRelational)}
            };

        }

        /// <summary>
        /// Builds and returns a new list without changing the input; input objects whose runtime
        /// type matches no table are dropped, and subclasses never match because every filter
        /// compares GetType() for equality.
        /// </summary>
        public List<IRelationalObject> GetRelationalsObject(List<IRelationalObject> relationalObjects)
        {

            var resultObjectList = new List<IRelationalObject>();


            foreach (var type in _types)
            {

                switch (type.Key)
                {

                    // Configs come from the WfConfig property of each WfClassRelational in the
                    // input, skipping nulls; nothing is deduplicated, so two classes holding the
                    // same config add it twice.
                    case RelationalTable.WfConfig:

                        var wfClassObjects = relationalObjects.FindAll(ro => ro.GetType() == typeof(WfClassRelational));

                        resultObjectList.AddRange(wfClassObjects.
                            Select(wfClassRelationalObject => ((WfClassRelational)wfClassRelationalObject).WfConfig).
                            Where(wfConfigRelational => wfConfigRelational != null));
                        break;

                    case RelationalTable.FunctionalArea:

                        var functionalAreaPositions = relationalObjects.FindAll(ro => ro.GetType() == typeof(FunctionalAreaPositionRelational));

                        foreach (var functionalAreaPosition in functionalAreaPositions)
                        {
                            var currentFunctionalArea = ((FunctionalAreaPositionRelational)functionalAreaPosition).FunctionalArea;

                            // Looks among areas already added during this call for one with the
                            // same guidFunctionalArea, so positions sharing an area add it once:
                            // positions P1 and P2 both pointing at area G yield a single G.
                            var functionalAreaPositonFirstOrDefault = resultObjectList.Where(ro => ro.GetType() == typeof(FunctionalAreaRelational))
                                .Select(ro => (FunctionalAreaRelational)ro).
                                ToList().Find(o => currentFunctionalArea != null && o.guidFunctionalArea == currentFunctionalArea.guidFunctionalArea);

                            if (currentFunctionalArea != null && functionalAreaPositonFirstOrDefault == null)
                            {
                                resultObjectList.Add(currentFunctionalArea);
                            }
                        }
                        break;

                    case RelationalTable.BaMultiInstanceProperty:

                        // Works like the config case, reading BAMultiInstanceProperty from each
                        // exact TaskRelational and skipping tasks without one.
                        var taskObjects = relationalObjects.FindAll(ro => ro.GetType() == typeof(TaskRelational));

                        resultObjectList.AddRange(taskObjects.
                            Select(taskObject => ((TaskRelational)taskObject).BAMultiInstanceProperty).
                            Where(multiInstanceProperty => multiInstanceProperty != null));
                        break;

                    case RelationalTable.BaMultiInstanceGroup:

                        var tasks = relationalObjects.FindAll(ro => ro.GetType() == typeof(TaskRelational));

                        // Groups are reached only through a task's non-null multi-instance
                        // property, so a task lacking that property contributes no groups.
                        foreach (var task in tasks.Select(taskObject => ((TaskRelational)taskObject).BAMultiInstanceProperty).
                            Where(multiInstanceProperty => multiInstanceProperty != null))
                        {
                            if (task.BAMultiInstanceGroups.Any())
                            {
                                resultObjectList.AddRange(task.BAMultiInstanceGroups);
                            }
                        }
                        break;

                    case RelationalTable.TransitionCondition:

                        var transitions = relationalObjects.FindAll(ro => ro.GetType() == typeof(TransitionRelational));

                        // The exact-type FindAll filter means every element is a
                        // TransitionRelational, so this explicit foreach cast always succeeds.
                        foreach (TransitionRelational transition in transitions)
                        {
                            if (transition.TransitionConditions.Any())
                            {
                                resultObjectList.AddRange(transition.TransitionConditions);
                            }
                        }
                        break;

                    case RelationalTable.TransitionDiagram:

                        var transitionsDiagram = relationalObjects.FindAll(ro => ro.GetType() == typeof(TransitionRelational));

                        foreach (TransitionRelational transitionDiagram in transitionsDiagram)
                        {
                            if (transitionDiagram.TransitionDiagrams.Any())
                            {
                                resultObjectList.AddRange(transitionDiagram.TransitionDiagrams);
                            }
                        }
                        break;

                    default:

                        // The remaining tables (WfClass, Workflow, Phase, FunctionalAreaPosition,
                        // Task, Transition, BaWfClassEntity) take input objects whose runtime type
                        // equals the mapped type exactly.
                        resultObjectList.AddRange(relationalObjects.FindAll(ro => ro.GetType() == type.Value));
                        break;
                }


            }

            return resultObjectList;
        }

    }
}
