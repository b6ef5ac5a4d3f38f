using PrireNor.Web.Services.Rest.Base.NamedValue;

namespace PrireNor.Web.Services.Rest.QueryHandler.Controller
{
    /// <summary>
    /// Kinds of query form, with explicit values from 0 to 3. The wire name for QueryFormEntidad is
    /// queryFormEntity.
    /// </summary>
    public enum QueryFormsType
    {
        /// <summary>
        /// The query form application
        /// </summary>
        [NamedValue("queryFormApplication")]
        QueryFormApplication = 0,

        /// <summary>
        /// The query form entidad
        /// </summary>
        [NamedValue("queryFormEntity")]
        QueryFormEntidad = 1,

        /// <summary>
        /// The group application
        /// </summary>
        [NamedValue("groupApplication")]
        GroupApplication = 2,

        /// <summary>
        /// The group entidad
        /// </summary>
        [NamedValue("groupEntity")]
        GroupEntity = 3
        
    }
}
