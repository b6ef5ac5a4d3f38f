/*
 * Contract for creating the Site Editor role and for its separate steps.
 */
namespace PrireNor.Util.Sites
{
    public interface ISitesManager
    {
        bool CreateSitesRole();

        void InsertSitesRole();

        bool ExistsSitesEntity();

        void RemoveCacheSitesEntity();
    }
}
