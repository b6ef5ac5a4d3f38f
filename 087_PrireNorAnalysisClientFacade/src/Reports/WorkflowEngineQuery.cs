/*
 * Builds three views of one workflow from the processes data context: its definition, its diagram
 * geometry and the possible paths between two tasks. GetProcessDefinition loads the workflow, its
 * class, tasks, lanes and milestones, and resolves each display name through the resource catalog,
 * passing the stored name as the default. It sorts tasks into artifacts and flow elements by
 * asking the solver factories whether they know each task type. The class is registered as a
 * singleton, so it keeps no per-call state; everything other than the injected factories and
 * catalog lives in locals.
 */
using System.Collections.Generic;
using System.Linq;
using Prirenor.DataServices;
using Prirenor.Injection.Attributes;
using PrireNor.Defs.AppDomains.Interfaces;
using Task = Prirenor.BusinessEntities.Processes.Task;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Reads a process's structure from the workflow engine's definition tables (086's processes data
    /// facade): its flow elements, each built by the solver whose factory knows its task type
    /// (activities, events, gateways; artifacts apart), its lanes and milestones, its diagram (the
    /// tasks' bounds and the transitions' points), and the paths between two tasks (ProcessGraph).
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class WorkflowEngineQuery : IWorkflowEngineQuery
    {
        /// <summary>
        /// These factories are probed with TryGetInstance here only to classify a task type; the
        /// solvers constructed from them build the actual elements.
        /// </summary>
        private readonly IActivitySolverFactory _activities;
        private readonly IEventSolverFactory _events;
        private readonly IGatewaySolverFactory _gateways;
        private readonly IArtifactSolverFactory _artifacts;
        private readonly IResourceCatalog _resourceCatalog;

        public WorkflowEngineQuery(IActivitySolverFactory activities, IEventSolverFactory events, IGatewaySolverFactory gateways,
            IArtifactSolverFactory artifacts, IResourceCatalog resourceCatalog)
        {
            _activities = activities;
            _events = events;
            _gateways = gateways;
            _artifacts = artifacts;
            _resourceCatalog = resourceCatalog;
        }

        public IProcessModel GetProcessDefinition(int idWorkflow)
        {
            // Each method reads DataContext.Processes afresh rather than keeping it in a field of
            // this singleton.
            var processes = DataContext.Processes;
            var workflow = processes.GetWorkflow(idWorkflow);
            var workflowClass = processes.GetWorkflowClassById(workflow.IdWorkflowClass);
            var tasks = processes.GetTasksByWorkflow(idWorkflow);
            // Positions with no lane are skipped; each remaining lane becomes a Lane keyed by its
            // GUID text.
            var lanes = processes.GetLanePositionsByWorkflow(idWorkflow).Where(p => p.Lane != null).Select(p => p.Lane)
                .Select(l => new Lane { Id = l.Guid.ToString(), Name = l.Name, DisplayName = _resourceCatalog.GetStringMetadata(l.Guid, "DisplayName", l.DisplayName) }).ToList();

            // All lanes go into a single lane set. Artifacts are filtered out of the flow elements
            // first, so a type known to the artifact factory is never offered to the other
            // solvers. Tasks whose type no solver knows come back null from FlowElement and are
            // dropped, rather than failing the whole definition. Each artifact gets its own
            // ArtifactSolver, built without the resource catalog.
            return new ProcessDefinitionModel
            {
                id = workflow.Guid.ToString(),
                DisplayName = _resourceCatalog.GetStringMetadata(workflowClass.Guid, "DisplayName", workflowClass.DisplayName),
                HelpUrl = workflowClass.HelpUrl,
                LaneSets = new List<Lanes> { new Lanes { LaneList = lanes } },
                Milestones = processes.GetMilestonesByWorkflow(idWorkflow)
                    .Select(m => new Milestone { Id = m.Guid.ToString(), Name = m.Name, DisplayName = _resourceCatalog.GetStringMetadata(m.Guid, "DisplayName", m.DisplayName) }).ToList(),
                FlowElements = tasks.Where(t => !IsArtifact(t)).Select(FlowElement).Where(e => e != null).ToList(),
                Artifacts = tasks.Where(IsArtifact).Select(t => new ArtifactSolver(_artifacts).GetFlowElement(t)).ToList()
            };
        }

        public IProcessGraphicInfoModel GetProcessGraphicInfo(int idWorkflow)
        {
            var processes = DataContext.Processes;
            // Missing geometry falls back to 0 field by field. For example, a task stored with X
            // null, Y 40, Width 100 and Height null gets bounds (0, 40, 100, 0) instead of being
            // left out of the diagram.
            var shapes = processes.GetTasksByWorkflow(idWorkflow).Select(t => new DiagramElement
            {
                BpmnElement = t.Guid.ToString(),
                Bounds = new DiagramBounds { X = t.X ?? 0, Y = t.Y ?? 0, Width = t.Width ?? 0, Height = t.Height ?? 0 }
            });
            // Each transition costs one GetTransitionPoints query, and sorting by Order keeps the
            // waypoints in drawing sequence whatever order the store returns them in.
            var edges = processes.GetTransitionsByWorkflow(idWorkflow).Select(t => new DiagramElement
            {
                BpmnElement = t.Guid.ToString(),
                Waypoints = processes.GetTransitionPoints(t.Id).OrderBy(p => p.Order).Select(p => new DiagramPoint { X = p.X, Y = p.Y }).ToList()
            });

            // Name and the plane Id are both the numeric workflow id as text, whereas
            // GetProcessDefinition identifies the process by the workflow's GUID.
            return new ProcessGraphicInfoModel
            {
                Name = idWorkflow.ToString(),
                BpmnPlane = new BpmnPlaneElement { Id = idWorkflow.ToString(), DiagramElements = shapes.Concat(edges).ToList() }
            };
        }

        public IProcessPathModel GetPossiblePaths(int idWorkflow, string guidTaskFrom, string guidTaskTo)
        {
            // A fresh ProcessGraph is built on every call, and the workflow id is passed both to
            // its constructor and to GetPaths.
            return new ProcessGraph(idWorkflow).GetPaths(idWorkflow, guidTaskFrom, guidTaskTo);
        }

        /// <summary>
        /// A task without a type is never an artifact, and FlowElement also returns null for it, so
        /// untyped tasks appear in neither list.
        /// </summary>
        private bool IsArtifact(Task task) => task.TaskType.HasValue && _artifacts.TryGetInstance(task.TaskType.Value, out _);

        /// <summary>The task as the flow element of its kind; none when no solver knows its type.</summary>
        private IFlowElement FlowElement(Task task)
        {
            if (!task.TaskType.HasValue) return null;
            var type = task.TaskType.Value;
            // The first factory that knows the type wins, in the order activity, event, gateway,
            // so reordering these checks changes how a type registered with several factories is
            // classified.
            if (_activities.TryGetInstance(type, out _)) return new ActivitySolver(_activities, _resourceCatalog).GetFlowElement(task);
            if (_events.TryGetInstance(type, out _)) return new EventSolver(_events, _resourceCatalog).GetFlowElement(task);
            if (_gateways.TryGetInstance(type, out _)) return new GatewaySolver(_gateways, _resourceCatalog).GetFlowElement(task);
            return null;
        }
    }
}
