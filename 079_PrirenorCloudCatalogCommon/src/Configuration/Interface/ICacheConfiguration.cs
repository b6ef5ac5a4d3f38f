/*
 * Read-only cache settings, a local-cache flag and connection string, alongside SMTP, email-group
 * and server values.
 */
namespace Prirenor.Cloud.Catalog.Common.Configuration.Interface
{
    public interface ICacheConfiguration
    {
        bool UseLocalCache { get; }
        string CacheConnectionString { get; }
        object SmtpConfiguration { get; }
        string EmailsCatalogGroup { get; }
        string Server { get; }
    }
}
