/*
 * Finds the routes between two tasks of a workflow and shapes them for JSON. ProcessGraph loads
 * the workflow's tasks and transitions once and builds one Node per transition, plus one Node per
 * task with no outgoing transition. It then walks transitions backwards from every node of the
 * target task, recording each partial route as a list of nodes. Routes that reach the source task,
 * plus partial routes that join them, are reversed to run from source to target. They are then
 * padded with transitions that link tasks already on the route, and target-task exits leading off
 * the route are stripped. Each node becomes a NodePath and each route a PathItem, whose codedPath
 * list of task and transition GUIDs is what gets serialized.
 */
using Prirenor.BusinessEntities.Processes;
using Prirenor.DataServices;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using Task = Prirenor.BusinessEntities.Processes.Task;


namespace PrireNor.Analysis.ClientFacade.Reports
{

    /// <summary>
    /// Result of ProcessGraph.GetPaths; it serializes as an object with a single paths array, one
    /// entry per route.
    /// </summary>
    internal class ProcessPathModel : IProcessPathModel
    {
        [JsonProperty(PropertyName = "paths")]
        public List<PathItem> Paths = new List<PathItem>();
    }

    /// <summary>
    /// One route from source task to target task; only codedPath reaches the JSON, since the other
    /// members carry JsonIgnore.
    /// </summary>
    internal class PathItem
    {
        [JsonProperty(PropertyName = "codedPath")]
        public List<string> CodedPath { get => this.GetPlainGuids(); }

        [JsonIgnore]
        [JsonProperty(PropertyName = "codedId")]
        private List<string> CodedId { get => this.GetPlainId(); }

        [JsonIgnore]
        [JsonProperty(PropertyName = "codedNames")]
        private List<string> CodedNames { get => this.GetCodedNames(); }

        /// <summary>
        /// Backing lists that the getters fill from Path, so Path must be complete before
        /// serialization reads codedPath.
        /// </summary>
        private readonly List<string> _codedPath = new List<string>();
        private readonly List<string> _codedId = new List<string>();
        private readonly List<string> _codedNames = new List<string>();

        [JsonIgnore]
        [JsonProperty(PropertyName = "pathNode")]
        public List<NodePath> Path = new List<NodePath>();

        /// <summary>
        /// Interleaves each task GUID with the GUID of the transition leaving it, and skips the
        /// transition when NodePath.Load left an empty string. Example: nodes A(t1), B(t2), C(none)
        /// give [A, t1, B, t2, C].
        /// </summary>
        private List<string> GetPlainGuids()
        {
            foreach (var nodePath in Path)
            {
                _codedPath.Add(nodePath.GuidTask);
                if (nodePath.GuidTransition != string.Empty)
                {
                    _codedPath.Add(nodePath.GuidTransition);
                }
            }

            return _codedPath;
        }

        /// <summary>
        /// Uses the invariant culture so the digits of the ids do not depend on the server's
        /// locale.
        /// </summary>
        private List<string> GetPlainId()
        {
            foreach (var nodePath in Path)
            {
                _codedId.Add(nodePath.IdTask.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            return _codedId;
        }

        private List<string> GetCodedNames()
        {
            foreach (var nodePath in Path)
            {
                _codedNames.Add(nodePath.TaskName);
            }

            return _codedNames;
        }
    }

    /// <summary>
    /// String form of a Node; every property is JsonIgnore'd, so its data reaches JSON only through
    /// PathItem.
    /// </summary>
    internal class NodePath
    {
        [JsonIgnore]
        [JsonProperty(PropertyName = "idTask")]
        public int IdTask { get; set; }

        [JsonIgnore]
        [JsonProperty(PropertyName = "guidTask")]
        public string GuidTask { get; set; }

        [JsonIgnore]
        [JsonProperty(PropertyName = "taskName")]
        public string TaskName { get; set; }

        [JsonIgnore]
        [JsonProperty(PropertyName = "guidTransition")]
        public string GuidTransition { get; set; }

        [JsonIgnore]
        [JsonProperty(PropertyName = "taskToName")]
        public string TaskToNAme { get; set; }

        /// <summary>
        /// Needs node.ActualTask; a missing transition or next task becomes an empty string rather
        /// than null, which is what GetPlainGuids tests for. Example: DisplayName "Review" and Name
        /// "T1" give TaskName "Review/T1".
        /// </summary>
        public static NodePath Load(Node node)
        {
            return new NodePath
            {
                GuidTask = node.ActualTask.Guid.ToString(),
                GuidTransition = node.NextTransition == null ? string.Empty : node.NextTransition.Guid.ToString(),
                TaskName = node.ActualTask.DisplayName + "/" + node.ActualTask.Name,
                TaskToNAme = node.NextTask == null ? string.Empty : node.NextTask.Name,
                IdTask = node.ActualTask.Id
            };
        }
    }

    /// <summary>
    /// One edge seen from its source: ActualTask is where it leaves, NextTransition the transition
    /// and NextTask its target; the last two are null for a task with no outgoing transition.
    /// </summary>
    internal class Node
    {
        public Task ActualTask { get; set; }

        public Transition NextTransition { get; set; }

        public Task NextTask { get; set; }
    }

    internal class ProcessGraph
    {
        private readonly List<Task> _tasks;

        private readonly List<Transition> _transitions;

        /// <summary>
        /// Every route recorded by TransverseSearch, each list ordered from the target task
        /// backwards; ReversePaths later flips the selected lists in place.
        /// </summary>
        private readonly List<List<Node>> _pathList = new List<List<Node>>();

        public ProcessGraph(int idWorkflow)
        {
            _tasks = DataContext.Processes.GetTasksByWorkflow(idWorkflow);
            _transitions = DataContext.Processes.GetTransitionsByWorkflow(idWorkflow);
        }

        /// <summary>
        /// Builds one new Node for each transition entering actual's task; its ActualTask is null
        /// when no loaded task has the transition's source id.
        /// </summary>
        private IEnumerable<Node> GetPrevious(Node actual)
        {
            var previusNodes = new List<Node>();

            foreach (var transition in _transitions.FindAll(t => t.IdTaskTo == actual.ActualTask.Id))
            {
                var previous = new Node
                {
                    NextTask = actual.ActualTask,
                    NextTransition = transition,
                    ActualTask = _tasks.Find(taskSource => taskSource.Id == transition.IdTaskFrom)
                };
                previusNodes.Add(previous);
            }

            return previusNodes;
        }

        /// <summary>
        /// Walks against the direction of transitions from end. A predecessor is pushed only while
        /// its task-and-transition pair has not been popped, but every edge met still goes to
        /// AddPath, so an edge closing a loop is also recorded.
        /// </summary>
        private void TransverseSearch(Node end, int startId)
        {
            var visited = new List<Node>();
            // Last in, first out: the most recently found predecessor is expanded first.
            var queue = new Stack<Node>();

            // Paths of earlier searches are not extended by this one; its own paths are added
            // after them once it ends.
            var paths = new List<List<Node>> { new List<Node> { end } };
            queue.Push(end);

            while (queue.Count > 0)
            {
                var actual = queue.Pop();
                visited.Add(actual);

                foreach (var previous in GetPrevious(actual))
                {
                    // The transition's source matches no loaded task, so it cannot extend a path.
                    if (previous.ActualTask == null)
                    {
                        continue;
                    }
                    if (ExistInVisited(visited, previous) == false)
                    {
                        queue.Push(previous);
                    }

                    AddPath(paths, previous);
                }
            }

            _pathList.AddRange(paths);
        }

        /// <summary>
        /// Matches on task id plus transition id, not on identity, because GetPrevious creates
        /// fresh Node objects each time. Entries without a transition never match.
        /// </summary>
        private bool ExistInVisited(IEnumerable<Node> visited, Node node)
        {
            var exist = false;

            foreach (var actualNode in visited)
            {
                if (actualNode.NextTransition == null || node.NextTransition == null)
                {
                    continue;
                }

                if (actualNode.ActualTask.Id != node.ActualTask.Id || actualNode.NextTransition.Id != node.NextTransition.Id)
                {
                    continue;
                }

                exist = true;
                break;
            }

            return exist;
        }

        /// <summary>
        /// Copies every path whose last task is the target of this edge and appends the edge. The
        /// originals stay in place, so paths also holds every shorter prefix.
        /// </summary>
        private static void AddPath(List<List<Node>> paths, Node previous)
        {
            // FindAll takes its snapshot before the loop adds, so copies made here are not
            // extended again in this call. Example: [[E]] with E at task T and edge S to T gives
            // [[E], [E, S]].
            foreach (var path in paths.FindAll(list => list.Last().ActualTask == previous.NextTask))
            {
                var newlist = new List<Node>();
                newlist.AddRange(path);
                newlist.Add(previous);
                paths.Add(newlist);
            }
        }

        /// <summary>
        /// Compares the GUID string case-insensitively; returns null when no task of the workflow
        /// has it.
        /// </summary>
        private Task GetTaskFromGuid(string guid)
        {
            return _tasks.Find(task => task.Guid.ToString().Equals(guid, System.StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Reverses each list in place, so the lists held in _pathList change too; selected routes
        /// then start at the source task.
        /// </summary>
        private IEnumerable<List<Node>> ReversePaths(IEnumerable<List<Node>> paths)
        {
            var reversedPaths = new List<List<Node>>();
            foreach (var path in paths)
            {
                path.Reverse();
                reversedPaths.Add(path);
            }

            return reversedPaths;
        }

        /// <summary>
        /// Keeps routes that start at taskTo and end at taskFrom. It then adds each route from
        /// taskTo that stops elsewhere if its last task lies on a kept route; added routes count as
        /// kept for later checks. Example: kept To-B-From and partial To-C-B: B is on it, so To-C-B
        /// is added.
        /// </summary>
        private IEnumerable<List<Node>> GetStartToEndPaths(Task taskTo, Task taskFrom)
        {
            var paths = _pathList.Where(list => list.First().ActualTask.Id == taskTo.Id && list.Last().ActualTask.Id == taskFrom.Id).ToList();
            var partialPaths = _pathList.Where(list => list.First().ActualTask.Id == taskTo.Id && !(list.Last().ActualTask.Id == taskFrom.Id)).ToList();

            for (int i = 0; i < partialPaths.Count; i++)
            {
                var lastNode = partialPaths[i].Last();
                for (int j = 0; j < paths.Count; j++)
                {
                    if (!paths[j].Exists(node => node.ActualTask.Id == lastNode.ActualTask.Id))
                    {
                        continue;
                    }

                    paths.Add(partialPaths[i]);
                    break;
                }
            }

            return paths;
        }

        /// <summary>
        /// Either end of a transition node is null when its task id is missing or matches no task.
        /// </summary>
        private List<Node> GetGraph()
        {
            var graph = new List<Node>();
            var taskList = new List<Task>();

            foreach (var transition in _transitions)
            {
                var newNode = new Node
                {
                    ActualTask = !transition.IdTaskFrom.HasValue ? null : _tasks.Find(task => task.Id == transition.IdTaskFrom),
                    NextTransition = transition,
                    NextTask = !transition.IdTaskTo.HasValue ? null : _tasks.Find(task => task.Id == transition.IdTaskTo)
                };

                graph.Add(newNode);
                taskList.Add(newNode.ActualTask);
            }

            var inactiveTasks = new List<Task>();
            inactiveTasks.AddRange(_tasks);
            // Leaves only tasks that are the source of no transition; each of these gets a Node
            // with no transition.
            inactiveTasks.RemoveAll(taskList.Contains);

            graph.AddRange(inactiveTasks.Select(task => new Node { ActualTask = task, NextTransition = null, NextTask = null }));

            return graph;
        }

        public IProcessPathModel GetPaths(int idworkflow, string guidTaskFrom, string guidTaskTo)
        {
            var taskFrom = GetTaskFromGuid(guidTaskFrom);
            var taskTo = GetTaskFromGuid(guidTaskTo);

            var graph = GetGraph();

            // Each exit of taskTo seeds its own search, or the lone transition-less node if it has
            // none, so every recorded route starts at taskTo with one of its exits.
            foreach (var node in graph.FindAll(node => node.ActualTask == taskTo))
            {
                TransverseSearch(node, taskFrom.Id);
            }

            var startToEndPaths = GetStartToEndPaths(taskTo, taskFrom);
            var reversedPaths = ReversePaths(startToEndPaths);
            // Padding appends edges to the source-to-target lists, and pruning then checks exits
            // of taskTo against the finished task set.
            reversedPaths = GetMissingPaths(graph, reversedPaths);
            reversedPaths = RemoveInvalidTransitions(taskTo, reversedPaths);

            var processPath = new ProcessPathModel();
            foreach (var path in reversedPaths)
            {
                var newPath = new PathItem();

                foreach (var node in path)
                {
                    var nodePath = NodePath.Load(node);
                    newPath.Path.Add(nodePath);
                }

                processPath.Paths.Add(newPath);

            }

            return processPath;
        }

        /// <summary>
        /// For each route, appends every graph edge not already on it whose source and target tasks
        /// both appear on the route by id, such as a transition looping back to an earlier task.
        /// Edges with a null end are skipped, and routes are modified in place.
        /// </summary>
        private IEnumerable<List<Node>> GetMissingPaths(List<Node> graph, IEnumerable<List<Node>> fullpaths)
        {
            var newPaths = new List<List<Node>>();

            foreach (var path in fullpaths)
            {
                var posiblyMissingNodes = new List<Node>();
                posiblyMissingNodes.AddRange(graph);

                // Works by reference: search nodes are new objects but share the Task and
                // Transition instances with graph nodes.
                posiblyMissingNodes.RemoveAll(node => path.Exists(pathNode => pathNode.ActualTask == node.ActualTask && pathNode.NextTransition == node.NextTransition));

                foreach (var posibbleNodeMissing in posiblyMissingNodes)
                {
                    if (posibbleNodeMissing.ActualTask == null || posibbleNodeMissing.NextTask == null)
                    {
                        continue;
                    }
                    
                    if (path.FindIndex(node => node.ActualTask.Id == posibbleNodeMissing.ActualTask.Id) >= 0 &&
                        path.FindIndex(node => node.ActualTask.Id == posibbleNodeMissing.NextTask.Id) >= 0)
                    {
                        path.Add(posibbleNodeMissing);
                    }
                }

                newPaths.Add(path);
            }

            return newPaths;
        }

        /// <summary>
        /// A node of taskTo keeps its transition only if that transition's target task is also on
        /// the route; otherwise NextTransition becomes null and NodePath.Load writes no transition
        /// GUID. Node objects are shared between copied routes, so the change shows in every list
        /// holding that node.
        /// </summary>
        private IEnumerable<List<Node>> RemoveInvalidTransitions(Task taskTo, IEnumerable<List<Node>> fullpaths)
        {
            var newPaths = new List<List<Node>>();
            
            foreach (var set in fullpaths)
            {
                foreach (var node in set.FindAll(node => node.ActualTask.Id == taskTo.Id).ToList())
                {
                    if (node.NextTransition == null)
                    {
                        continue;
                    }

                    if (set.FindIndex(pathNode => pathNode.ActualTask.Id == node.NextTransition.IdTaskTo) >= 0)
                    {
                        continue;
                    }

                    var index = set.FindIndex(actualNode => actualNode == node);
                    set[index].NextTransition = null;
                }

                newPaths.Add(set);
            }

            return newPaths;
        }
    }
}
