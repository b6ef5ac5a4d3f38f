using PrireNor.Web.Services.Rest.Base.NamedValue;

namespace PrireNor.Web.Services.Rest.QueryHandler.Controller
{
    /// <summary>
    /// Expression operation
    /// </summary>
    internal enum ExpressionOperation
    {
        /// <summary>
        /// Equals operation      
        /// </summary>
        [NamedValue("EQUALS")]
        EQUALS,
        /// <summary>
        /// LIKE operation
        /// </summary>
        [NamedValue("LIKE")]
        LIKE,
        /// <summary>
        /// Like operation
        /// </summary>
        [NamedValue("FULLLIKE")]
        FULLLIKE,
        /// <summary>
        /// BETWEEN operation
        /// </summary>
        [NamedValue("BETWEEN")] 
        BETWEEN
    }
}
