/// <summary>
///     Handles updates of the scenario progress bar
/// </summary>
public delegate void UpdateScenarioProgressBarHandler();
