namespace Prirenor.Metadata.ProcessEngine.ActionEvents
{
    /// <summary>
    /// The events of a task that actions hang on: the process engine runs OnEnter, OnFinish and
    /// OnExit; the forms run OnLoad, OnRender and OnValidate.
    /// </summary>
    public enum EventType
    {
        OnEnter,
        OnFinish,
        OnExit,
        OnLoad,
        OnRender,
        OnValidate
    }
}
