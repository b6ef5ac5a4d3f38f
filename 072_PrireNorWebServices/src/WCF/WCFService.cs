namespace PrireNor.Web.Services.WCF
{
    /// <summary>
    ///  List of avaliable services.
    /// </summary>
    public enum WCFService
    {
        /// <summary>
        /// WorkflowEngine
        /// </summary>
        WorkflowEngineSOA,

        /// <summary>
        /// EntityManager
        /// </summary>
        EntityManagerSOA,

        /// <summary>
        /// QuerySOA
        /// </summary>
        QuerySOA
    }
}
