using PrireNor.Web.Interfaces.Integration.Messaging;

namespace PrireNor.Web.Interfaces.Integration.Messaging
{
    /// <summary>
    /// This class is used to process notificiation messages bodies.
    /// </summary>
    public interface IBodyFormater
    {
        /// <summary>
        /// Takes subject and body separately and returns a single string.
        /// </summary>
        string Format(string subject, string body);
     }
}
