/*
 * Two-value location switch; LOCAL is 0, the default for an unset field.
 */
namespace Prirenor.Cloud.Catalog.Common
{
    public enum Environment
    {
        LOCAL,
        SERVER
    }
}
