namespace Prirenor.AutoTesting.UI.Tool.Presenter
{
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Reads a scenario's data asserts and returns the excluded ones as JSON.
    /// </summary>
    public interface IDataAssertPresenter
    {
        /// <summary>
        /// Action performed when selected scenario changed
        /// </summary>
        /// <param name="scenarioContent">scenario content</param>
        void OnScenarioChanged(string scenarioContent);

        /// <summary>
        /// Returns all the data assert exclusions of the scenario
        /// </summary>
        /// <returns>The asserts with their exclussions</returns>
        JArray GetDataAssertExclusions();
    }
}
