/*
 * Declares a single parameterless, void operation on the offline forms metadata cache.
 */
using PrireNor.Web.Interfaces.Forms.Model;

namespace PrireNor.Web.Interfaces.Forms.OfflineForms
{
    public interface IOfflineFormsManager
    {
        void UpdateOfflineFormsMetadataCache();
    }
}
