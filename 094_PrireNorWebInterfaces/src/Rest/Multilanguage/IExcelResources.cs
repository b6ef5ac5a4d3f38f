/*
 * Declares Excel import and export. Resources by category, entity localizations and user profile
 * reports become byte arrays. Uploads read from an HttpContext return either resources grouped by
 * string key or entity localizations.
 */
using PrireNor.Web.Interfaces.User.Model;
using System.Collections.Generic;
using System.Web;
using Prirenor.Interfaces.Multilanguage.Model;

namespace PrireNor.Web.Interfaces.Rest.Multilanguage
{
    public interface IExcelResources
    {
        byte[] CreateExcelFile(IList<Resource> resources, List<string> category);

        Dictionary<string, List<Resource>> UploadFile(HttpContext httpContext);

        byte[] CreateEntitiesExcelFile(List<ParameterEntityLocalization> entities);

        List<ParameterEntityLocalization> UploadEntitiesFile(HttpContext httpContext);

        byte[] CreateExcelUserFile(List<UserProfileReportVO> users);
    }
}
