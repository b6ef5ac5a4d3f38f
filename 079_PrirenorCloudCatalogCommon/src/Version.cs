/*
 * Assembly and product constants; being const, each value is copied into every assembly that
 * compiles against it, so a change here reaches callers only after they are rebuilt.
 */
namespace Prirenor.Cloud.Catalog.Common
{
    public static class Version
    {
        public const string Number = "1.3.0.159";
        public const string NumberConverter = "0.2.0.00";
        public const string NumberProxy = "1.3.0.159";
        public const string DatabaseSchema = "3.2";
        /// <summary>
        /// Gets product information for all assemblies.
        /// </summary>
        public const string Company = @"Prirenor";
        public const string Product = @"Prirenor Catalog 3";
        public const string Copyright = @"Prirenor  2018";
        public const string Debug = @"Debug";
    }
}
