namespace PrireNor.Web.Services.WCF
{
    /// <summary>
    /// Interface for basic server
    /// </summary>
    public interface IBasicServerQuerySOA
    {
        /// <summary>
        /// Init
        /// </summary>
        void Init();
    }
}
