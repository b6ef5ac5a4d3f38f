/*
 * Enumerates the two favorite kinds, cases and workflow classes, each tagged with a NamedValue
 * text, "cases" or "wfclass".
 */
using PrireNor.Web.Services.Rest.Base.NamedValue;

namespace PrireNor.Web.Services.Rest.FavoritesHandler.Util
{
    public enum FavoritesTypes
    {
        /// <summary>
        /// Processes
        /// </summary>
        [NamedValue("cases")]
        CASES,

        /// <summary>
        /// WFClass
        /// </summary>
        [NamedValue("wfclass")]
        WFCLASS
    }
}
