/*
 * Read-only settings with one flag for each of two authentication providers, plus a tenant and
 * audiences for one provider and an endpoint for the other.
 */
namespace Prirenor.Cloud.Catalog.Common.Configuration.Interface
{
    public interface IAuthenticationConfiguration
    {
        bool UseActiveDirectoryAuthenticationProvider { get; }
        bool UseThinktectureAuthenticationProvider { get; }
        string ActiveDirectoryAuthenticationProviderTenant { get; }
        string ActiveDirectoryAuthenticationProviderAudiences { get; }
        string ThinktectureAuthenticationProviderEndPoint { get; }
    }
}
