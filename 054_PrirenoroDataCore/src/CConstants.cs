/*
 * Holds the assembly version string as a single compile-time constant.
 */
namespace Prirenor.oData.Core
{
    class CConstants
    {

        public const string AssemblyVersion = "11.2.5.38";

    }
}
