// Stand-in for Snork.FluentNHibernateTools.ProviderTypeEnum (package not served by NuGet):
// the database kinds the NHibernate session factory is built for; only the one the code uses.
namespace Snork.FluentNHibernateTools
{
    public enum ProviderTypeEnum
    {
        Oracle
    }
}
