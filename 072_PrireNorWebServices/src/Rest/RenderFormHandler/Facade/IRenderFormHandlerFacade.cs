/*
 * Works directly on the ASP.NET HttpContext. One call returns the offline forms for a change set
 * id, and the other updates offline forms and returns nothing.
 */
using PrireNor.Web.Services.Rest.RenderFormHandler.Model.ValueObject;
using System.Net.Http;
using System.Web;

namespace PrireNor.Web.Services.Rest.RenderFormHandler.Facade
{
    interface IRenderFormHandlerFacade
    {
        ChangeSetVO OfflineForms(HttpContext httpContext, int idChangeSet);
        void UpdateFormsOffline(HttpContext httpContext);
    }
}
