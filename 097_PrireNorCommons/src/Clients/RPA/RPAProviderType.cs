/*
 * Enumerates RPA provider kinds; None is zero, the default value.
 */
namespace PrireNor.Commons.Clients.RPA
{
    public enum RPAProviderType
    {
        None = 0,
        AutomationAnywhere,
        UIPath,
        BluePrism
    }
}
