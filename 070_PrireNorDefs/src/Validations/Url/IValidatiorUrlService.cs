/*
 * Contract for the URL access checks, each returning true when the request may proceed.
 */
namespace PrireNor.Defs.Validations.Url
{
    public interface IValidatiorUrlService
    {
        bool IsAllowedLegacyService(string requestUrl);

        bool IsAllowedWSSecurityService(string requestUrl);
    }
}
