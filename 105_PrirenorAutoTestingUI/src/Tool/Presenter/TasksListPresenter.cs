/*
 * Lists the human tasks of the selected scenario and rewrites a scenario's request list so that
 * each configured task gets its own login request. Tasks come from LOAD requests that carry a task
 * name. Each task takes its Id from the request's requestCount and its user and domain from the
 * nearest earlier QUICKLOGIN request. GetRequestsWithUsers walks the requests in order, drops the
 * recorded logins and inserts a cloned login wherever the current task's Id matches. It renumbers
 * as it goes, so each requestCount ends up equal to its one-based position. The tasks held by the
 * view, in view order, drive that rewrite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.AutoTesting.UI.Tool.Model;
using Prirenor.AutoTesting.UI.Tool.View.ViewFactory;
using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json.Linq;

namespace Prirenor.AutoTesting.UI.Tool.Presenter
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class TasksListPresenter : ITasksListPresenter
    {
        private const string RequestsToken = "requests";
        private readonly IScenarioListModel _scenarioListModel;
        private readonly IScenarioListView _scenarioListView;
        private readonly ITasksView _tasksView;
        /// <summary>
        /// Task list last built for the view; it is replaced on every scenario change.
        /// </summary>
        private List<ITaskModel> _tasksModel;

        public TasksListPresenter(ITasksViewFactory tasksViewFactory, IScenarioListModel scenarioListModel, IScenarioListViewFactory scenarioListViewFactory)
        {
            _scenarioListModel = scenarioListModel;
            _tasksView = tasksViewFactory.GetInstance(Launcher.ApplicationType);
            _scenarioListView = scenarioListViewFactory.GetInstance(Launcher.ApplicationType);
        }

        private List<ITaskModel> GetHumanTaskFromScenario(string scenarioName)
        {
            // GetScenario returns an empty string for an unknown name, and JObject.Parse throws on
            // it.
            var scenario = JObject.Parse(GetScenario(scenarioName));
            // Only LOAD requests with a non-empty taskName count as human tasks.
            var requestsWithHumanTasks = scenario.SelectToken(RequestsToken)
                .Where(request => request["action"].ToString() == "LOAD" && request["taskName"].ToString() != string.Empty)
                .Select(request => request);
            var tasks = new List<ITaskModel>();
            foreach (var request in requestsWithHumanTasks)
            {
                var task = new TaskModel();
                var requestCount = request["requestCount"].ToString();
                task.Id = requestCount;
                // If no earlier QUICKLOGIN exists, the callback never runs and UserName and Domain
                // stay unset.
                GetInfoFromQuickLoginRequest(scenario, int.Parse(requestCount), quickLoginRequest =>
                    {
                        task.UserName = quickLoginRequest["params"]["user"].ToString();
                        task.Domain = quickLoginRequest["params"]["domain"].ToString();
                    });

                task.TaskName = request["taskName"].ToString();
                tasks.Add(task);
            }

            return tasks;
        }

        private void GetInfoFromQuickLoginRequest(JObject scenario, int requestCount, Action<JToken> infoExtractor)
        {
            // Only logins numbered below the task's request are candidates.
            var quickLoginRequests =
                scenario.SelectToken(RequestsToken)
                    .Where(
                        request =>
                        request["action"].ToString() == "QUICKLOGIN" && int.Parse(request["requestCount"].ToString()) < requestCount)
                    .Select(request => request)
                    .ToList();

            if (!quickLoginRequests.Any()) return;

            // The last candidate in array order is taken. For example, logins at 1 and 5 before a
            // LOAD at 7 give the login at 5.
            var quickLogin = quickLoginRequests[quickLoginRequests.Count() - 1];
            infoExtractor(quickLogin);
        }

        private string GetScenario(string scenarioName)
        {
            if (_scenarioListModel.Scenarios.ContainsKey(scenarioName))
            {
                // Parsing and then serializing returns the stored JSON in indented form, and
                // throws if the stored text isn't valid JSON.
                var json = JToken.Parse(_scenarioListModel.Scenarios[scenarioName]);
                return json.ToString();
            }

            return string.Empty;
        }

        private Queue<ITaskModel> GetConfiguredTasks()
        {
            // The queue keeps the view's order, which is the order in which tasks are matched
            // while walking the requests.
            var tasks = new Queue<ITaskModel>();
            foreach (ITaskModel task in _tasksView.Tasks)
            {
                tasks.Enqueue(task);
            }

            return tasks;
        }

        private void ReenumerateLastRequests(int numberOfRequests, JArray requests)
        {
            int i, j;
            int requestCount = requests.Count;
            // Walks backwards from the last element and gives it the total count, so numbering
            // ends at Count; i > 0 leaves index 0 untouched. For example, with 6 requests and 3 to
            // renumber, indexes 5, 4 and 3 get 6, 5 and 4.
            for (i = requestCount - 1, j = 0;
                 j < numberOfRequests && i > 0;
                 i--, j++)
            {
                requests[i]["requestCount"] = requestCount - j;
            }
        }

        private static JToken CloneQuickLoginRequest(JToken quickLoginRequest, ITaskModel taskInfo, int requestCount)
        {
            // The deep clone leaves the scenario's template login unchanged, so each inserted
            // login carries its own count, user and domain.
            JToken quickLogin = quickLoginRequest.DeepClone();
            quickLogin["requestCount"] = requestCount;
            quickLogin["params"]["user"] = taskInfo.UserName;
            quickLogin["params"]["domain"] = taskInfo.Domain;
            return quickLogin;
        }

        #region ITasksListPresenter Members

        public JArray GetRequestsWithUsers(string scenarioJson)
        {
            var scenario = JObject.Parse(scenarioJson);
            var requests = new JArray();

            IEnumerable<JToken> scenarioRequests = scenario.SelectToken(RequestsToken);
            JToken firstActionableWorkitemRequest = null;

            // First throws when the scenario has no QUICKLOGIN request. This lookup runs before
            // the empty-task check, so it throws even when no tasks are configured.
            JToken quickLoginRequest = scenario.SelectToken(RequestsToken)
                .First(request => request["action"].ToString() == "QUICKLOGIN");

            // Starts at 1 so the first kept request is numbered 2, leaving 1 for the login that
            // the first match puts at the front.
            int newRequestCount = 1;
            Queue<ITaskModel> remainingTasks = GetConfiguredTasks();
            bool firstLogin = true;
            // When the view lists no tasks there is no login to change, so the requests are kept as
            // recorded; tasks are consumed in view order, and each one is matched by its Id against
            // the original requestCount.
            if (remainingTasks.Count == 0)
                return (JArray)scenarioRequests;
            ITaskModel taskInfo = remainingTasks.Dequeue();
            foreach (JToken request in scenarioRequests)
            {
                var action = request["action"].ToString();

                // Recorded logins are dropped; the only logins in the result are the ones added
                // for matched tasks.
                if (action.Equals("QUICKLOGIN"))
                    continue;

                // The task Id is compared with the request's count as recorded, before the count
                // is overwritten further down.
                if (taskInfo.Id.Equals(request["requestCount"].ToString()))
                {
                    if (firstLogin)
                    {
                        firstLogin = false;
                        JToken clonedQuickLoginRequest = CloneQuickLoginRequest(quickLoginRequest, taskInfo, 1);
                        // Requests kept before this point were numbered from 2, so putting the
                        // login at index 0 with count 1 lines every count up with its position.
                        requests.Insert(0, clonedQuickLoginRequest);
                    }
                    else if (firstActionableWorkitemRequest != null)
                    {
                        // Counts equal one-based positions, so the actionable request sits at
                        // index addAtRequestCount - 1 and the login goes there. For example, with
                        // four requests and the actionable one at count 3, the login takes index 2
                        // with count 3 and the actionable request becomes 4. After insertion,
                        // indexes 2 to 4 are renumbered 3, 4 and 5. newRequestCount becomes 5, so
                        // the current request gets 6.
                        int addAtRequestCount = int.Parse(firstActionableWorkitemRequest["requestCount"].ToString());
                        JToken clonedQuickLoginRequest = CloneQuickLoginRequest(quickLoginRequest, taskInfo, addAtRequestCount);

                        //An actionable request <firstActionableWorkitemRequest> happens after the current <request>. If we added
                        //an login change, the request counter must increment for firstActionableWorkitemRequest
                        firstActionableWorkitemRequest["requestCount"] = addAtRequestCount + 1;

                        //This option adds the quick login request
                        requests.Insert(addAtRequestCount - 1, clonedQuickLoginRequest);

                        //This option adds the actionable request in order to ensure sequence number
                        requests.Insert(addAtRequestCount, firstActionableWorkitemRequest);

                        //Remove the request added to the array previously
                        requests.RemoveAt(addAtRequestCount + 1);

                        //Since an insertion was made, it's necessary to reenumerate all requests from the added login change to the end
                        ReenumerateLastRequests(requests.Count - addAtRequestCount + 1, requests);

                        //Update the value because a new login change request has been added
                        newRequestCount = requests.Count;
                    }

                    // Once the queue is empty, the last task stays current.
                    if (remainingTasks.Count > 0)
                        taskInfo = remainingTasks.Dequeue();
                }

                // The count is written on the request before it is added, so the array entry
                // carries the new number.
                request["requestCount"] = ++newRequestCount;

                requests.Add(request);

                //Keep the last actionable request. It will be used to add a login change request
                //before it, if not added before.
                if (action.Equals("GETWORKITEMS") || action.Equals("GETEVENTS"))
                {
                    // Only GETWORKITEMS and GETEVENTS requests qualify. When none precedes a later
                    // match, that task gets no login of its own.
                    firstActionableWorkitemRequest = request;
                }
            }

            return requests;
        }

        public void OnScenarioChanged(string scenarioContent)
        {
            // The content argument isn't read. Tasks come from the scenario currently selected in
            // the list view, looked up by name in the list model.
            _tasksModel = GetHumanTaskFromScenario(_scenarioListView.SelectedScenario);
            _tasksView.Tasks = _tasksModel;
        }

        #endregion
    }
}
