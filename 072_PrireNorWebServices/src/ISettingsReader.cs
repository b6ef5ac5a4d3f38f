/*
 * Declares a settings contract of three boolean checks, one of which inspects configuration text
 * passed in, and seven string getters for a user name, a password and certificate store values.
 */
namespace PrireNor.Web.Services
{
    public interface ISettingsReader
    {
        bool IsLegacyServiceEnabled();
        bool IsWSSecurityEnabled();
        bool IsWSSecurityInConfig(string configContent);
        string GetUserName();
        string GetPassword();
        string GetFindValue();
        string GetStoreLocation();
        string GetStoreName();
        string GetFindType();
        string GetCertValidationMode();
    }
}
