using System;
using Prirenor.Interfaces.QueryForms.Model;

namespace Prirenor.Interfaces.Deployment
{
    /// <summary>
    /// Name:      EMtdDplyState
    /// Date:      29-Nov-2005 15:00
    /// 
    /// Describe:  This class wraps the enum state defined in the environments database.
    /// </summary>
    [Flags]
    public enum EMtdDplyState
    {
        /// <summary>
        /// None deployment state
        /// </summary>
        None = 0x0000,

        /// <summary>
        /// Metadata type exists in develompment
        /// </summary>
        ExistsInDev = 0x0001,

        /// <summary>
        /// Metadata type exists in production
        /// </summary>
        ExistsInProd = 0x0002,

        /// <summary>
        /// State indicating whether the metadata type is available
        /// for modification in design time
        /// </summary>
        IsInDeploy = 0x0004,

        /// <summary>
        /// State indicating that the current environment is the development one
        /// </summary>
        CurrEnvIsDev = 0x0008,

        /// <summary>
        /// State indicating that the current environment is the production one
        /// </summary>
        CurrEnvIsProd = 0x0010,

        /// <summary>
        /// State indicating that the current environment is the test one
        /// </summary>
        CurrEnvIsTest = 0x0080,

        /// <summary>
        /// Metadata type exists in test
        /// </summary>
        ExistsInTest = 0x0020,

        /// <summary>
        /// Metadata type exists in staging
        /// </summary>
        ExistsInStag = 0x0040,

        /// <summary>
        /// State indicating that the current environment is the staging one
        /// </summary>
        CurrEnvIsStag = 0x0100,

    }
}
