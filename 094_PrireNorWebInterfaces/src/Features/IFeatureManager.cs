/*
 * Returns all feature settings as one FeatureSettings object.
 */
using PrireNor.Web.Interfaces.Features.Model;

namespace PrireNor.Web.Interfaces.Features
{
    public interface IFeatureManager
    {
        FeatureSettings GetAllFeatureSettings();
    }
}
