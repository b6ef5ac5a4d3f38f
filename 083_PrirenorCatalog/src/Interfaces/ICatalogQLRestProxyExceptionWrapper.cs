/*
 * Same member as the handler interface, with the same ref parameter.
 */
using Prirenor.Catalog.Entities;

namespace Prirenor.Catalog.Interfaces
{
    public interface ICatalogQLRestProxyExceptionWrapper
    {
        bool HandleUnauthorizedException(ref RequestParameters requestParameters);
    }
}
