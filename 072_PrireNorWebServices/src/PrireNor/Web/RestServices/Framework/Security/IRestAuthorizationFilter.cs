using System;
using System.Web;
using Prirenor.Web.RestServices.Framework.UrlResolution.Definitions.Models;

namespace Prirenor.Web.RestServices.Framework.Security
{
    /// <summary>
    /// It encapsulates an general validation responsibility. This filter is run before
    /// any resource call, then it let us verify whether an authorized request has been made
    /// and block all the requests that do not satisfy the validation that we want to perform
    /// in our backend.
    /// </summary>
    public interface IRestAuthorizationFilter
    {
        /// <summary>
        /// Called when [authorization].
        /// </summary>
        /// <param name="actionContext">Action context</param>
        /// <param name="httpContext">Http context</param>
        /// <returns>A value indicating if a request is authorized to execute</returns>
        bool OnAuthorization(RestActionContext actionContext, HttpContext httpContext);
    }
}
