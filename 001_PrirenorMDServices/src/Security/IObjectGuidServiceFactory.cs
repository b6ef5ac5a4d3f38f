using Prirenor.Injection.MapFactory;
using Prirenor.MD.BusinessEntities.Security;

namespace Prirenor.MD.Services.Security
{
    /// <summary>
    /// Gives the guid service of each authorization object type, as mapped by
    /// ObjectGuidServiceKeyTypeMapping.
    /// </summary>
    public interface IObjectGuidServiceFactory : MapObjectProvider<AuthorizationObjectType, IObjectGuidService>
    {
    }
}
