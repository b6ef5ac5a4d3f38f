using PrireNor.WFES.Query;

namespace PrireNor.Web.Interfaces.QueryEngine
{
    /// <summary>
    /// Reads query parameters from submitted field names and paths (implemented by ParameterUtilServices).
    /// </summary>
    public interface IParameterUtilServices
    {
        QueryParamInfo GetQueryParamInfoFromName(string sPrefix, string sName);
        bool HasQueryValues(string sKey, string[] arrsValues);
        bool HasEmptyQueryValues(string sKey, string[] arrsValues);
        int GetQueryParamAttribFromPath(string sPath, int idRootEntity);
        bool IsAttributeWithValidPrefix(string prefix, string path, int idRootEntity);
    }
}
