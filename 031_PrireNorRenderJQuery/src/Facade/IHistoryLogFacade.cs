using System.Xml.XPath;

namespace PrireNor.Render.JQuery.Facade
{
    /// <summary>
    /// Facade to manage history log
    /// </summary>
    public interface IHistoryLogFacade
    {
        /// <summary>
        /// Writes out the pending history log.
        /// </summary>
        void Serialize();
    }
}
