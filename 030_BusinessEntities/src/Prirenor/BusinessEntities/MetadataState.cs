/*
 * Flags for where metadata exists and which environment is current. Each member is a single bit,
 * so states combine with bitwise OR; for example, ExistsInDev | ExistsInProd is 3.
 */
using System;


namespace Prirenor.BusinessEntities
{
    [Flags]
    public enum MetadataState
    {
        /// <summary>
        /// None is zero, so HasFlag(None) is true for every value; to test for no flags, compare
        /// with None.
        /// </summary>
        None              = 0,
        ExistsInDev       = 1 << 0,  // 0000 0000 0000 0000 0000 0000 0000 0001
        ExistsInProd      = 1 << 1,  // 0000 0000 0000 0000 0000 0000 0000 0010
        IsInDeploy        = 1 << 2,  // 0000 0000 0000 0000 0000 0000 0000 0100
        CurrEnvIsDev      = 1 << 3,  // 0000 0000 0000 0000 0000 0000 0000 1000
        CurrEnvIsProd     = 1 << 4,   // 0000 0000 0000 0000 0000 0000 0001 0000
        ExistsInTest      = 1 << 5, // 0000 0000 0000 0000 0000 0000 0010 0000
        ExistsInStag      = 1 << 6, // 0000 0000 0000 0000 0000 0000 0100 0000
        CurrEnvIsTest     = 1 << 7, // 0000 0000 0000 0000 0000 0000 1000 0000
        CurrEnvIsStag     = 1 << 8, // 0000 0000 0000 0000 0000 0001 0000 0000 
   }
}
