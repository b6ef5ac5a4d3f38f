namespace PrireNor.WFES.ProcessEngine.Events {
    /// <summary>
    /// Process events types 
    /// </summary>
    public enum TypeEventExecute {
        /// <summary>
        /// Only case creation is defined as an event type, so subscribers registered through
        /// AddEventSuscribe are raised for new cases only.
        /// </summary>
        CreateCase
    }

    /// <summary>
    /// Receives process engine events together with the acting user and the affected case.
    /// </summary>
    public interface IEvent {

        /// <summary>
        /// Delegate for execute events
        /// </summary>
        void Execute(int idUser, int idCase, TypeEventExecute typeEventExecute);
    }
}
