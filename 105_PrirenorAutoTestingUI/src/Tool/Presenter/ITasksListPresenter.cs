namespace Prirenor.AutoTesting.UI.Tool.Presenter
{
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Lists a scenario's tasks and their users, and returns the requests paired with the users
    /// entered in the view.
    /// </summary>
    public interface ITasksListPresenter
    {
        /// <summary>
        /// Action performed when selected scenario changed
        /// </summary>
        /// <param name="scenarioContent">scenario content</param>
        void OnScenarioChanged(string scenarioContent);

        /// <summary>
        /// Returns inputted user requests of a scenario
        /// </summary>
        /// <returns>the users and their requests</returns>
        JArray GetRequestsWithUsers(string scenarioJson);
    }
}
