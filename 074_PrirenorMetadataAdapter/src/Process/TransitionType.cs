namespace Prirenor.Metadata.Adapter.Process
{
    /// <summary>
    /// Explicit values 1 to 10; the numbers line up with ProcessTransitionType.
    /// </summary>
    internal enum TransitionType
    {
        Normal = 1,		//Normal transition
        Exception = 2,	//Exception transition
        Compensation = 3,	//Compensation transition
        Cancel = 4,		//Cancel transition  
        Error = 5,			//Error transition
        Relation = 6,		//Relational transition
        TimerEvent = 7,			//Timer event
        Event = 8,		//Basic event event
        MessageEvent = 9,	//Message event
        SignalEvent = 10	//Signal event
    }
}
