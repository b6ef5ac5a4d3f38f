/*
 * Environment kinds; All is declared last, so its underlying value is 5.
 */
namespace Prirenor.Cloud.Catalog.Common.Enum
{
    public enum EnvironmentType
    {
        Development,
        Test,
        Production,
        Sandbox,
        CustomerDev,
        All
    }
}
