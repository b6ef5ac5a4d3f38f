/*
 * Declares the SCIM 2.0 operations for users and roles: create, full update, patch, remove and
 * query of users, role listing, and schema, service provider configuration and resource type
 * representations, each given the current HttpContext.
 */
using System.Threading.Tasks;
using System.Web;
using PrireNor.Organization.SCIM.Model;
using PrireNor.Organization.SCIM.Schema;

namespace PrireNor.Organization.SCIM
{
    public interface ISCIMv2Service
    {
        Task<UserResourceResponse> CreateUser(UserResource user, HttpContext httpContext);
        /// <summary>
        /// Both full-update variants take a UserResource and an isPatch flag; this one identifies
        /// the user by id, the next by id or username.
        /// </summary>
        Task<UserResourceResponse> UpdateFullUserAllowDeletedUsers(string idUser, UserResource userResource,
            HttpContext httpContext, bool isPatch);
        Task<UserResourceResponse> UpdateFullUserNotAllowDeletedUsers(string idUserOrUsername, UserResource userResource,
            HttpContext httpContext, bool isPatch);
        Task<UserResourceResponse> ModifyPatch(string idUserOrUsername, PatchRequest patch, HttpContext httpContext);
        Task<UserResourceResponse> RemoveUser(string idUserOrUsername, HttpContext httpContext);
        /// <summary>
        /// startIndex and the nullable count page the result list; filter, sortBy and sortOrder
        /// arrive as raw strings.
        /// </summary>
        ListUserResourceResponse GetUsers(string filter, string attributes, int startIndex, int? count, string sortBy,
            string sortOrder, HttpContext httpContext);
        ListRoleResourceResponde GetRoles(string filter, int startIndex, int? count, string sortBy, string sortOrder,
            HttpContext httpContext);
        UserResourceResponse GetUserResourceByIdOrUsername(string idUserOrUsername, string attributes,
            HttpContext httpContext);
        ResourceSchemaRepresentationResponse GetResourceSchemaRepresentation(string id, HttpContext httpContext);
        string GetServiceProviderConfig(HttpContext httpContext);
        string GetResourceTypesRepresentation(string id, HttpContext httpContext);
        
    }
}
