namespace PrireNor.Web.Services.WCF
{
    /// <summary>
    /// Interface for basic server
    /// </summary>
    public interface IBasicServer
    {
        /// <summary>
        /// Init
        /// </summary>
        void Init();
    }
}
