namespace PrireNor.Web.Services.Rest.ProcessesHandler.Facade
{
    /// <summary>
    /// Task states; ProcessesHandlerFacade passes TS_OPEN as the default weight of a new case
    /// (CaseHandlerFacade.AddNewCase does not read it).
    /// </summary>
    public enum TStateTasks
    {
        TS_OPEN = 1
    }
}
