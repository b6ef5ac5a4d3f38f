namespace PrireNor.Web.Services.WCF
{
    /// <summary>
    /// Interface for basic server
    /// </summary>
    public interface IBasicServerCache
    {
        /// <summary>
        /// Init
        /// </summary>
        void Init();
    }
}
