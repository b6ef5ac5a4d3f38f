/*
 * RequestParameters is passed by ref, so implementations can replace the caller's instance.
 */
using Prirenor.Catalog.Entities;

namespace Prirenor.Catalog.Interfaces
{
    public interface ICatalogQLRestProxyExceptionHandler
    {
        bool HandleUnauthorizedException(ref RequestParameters requestParameters);
    }
}
