namespace Prirenor.Cloud.Catalog.Common {
    using System;

    
 /// <summary>
 /// Static checks that read the MetadataState bit mask. The private enum gives the bit values, and
 /// any flags may be combined.
 /// </summary>
 public class DeploymentServices
    {
        /// <summary>
        /// The metadata state.
        /// </summary>
        private enum MetadataState
        {

            /// <summary>
            /// The none.
            /// </summary>
            None = 0x0, // 0000 0000

            /// <summary>
            /// The exists in dev.
            /// </summary>
            ExistsInDev = 0x1, // 0000 0001

            /// <summary>
            /// The exists in prod.
            /// </summary>
            ExistsInProd = 0x2, // 0000 0010

            /// <summary>
            /// The is in deploy.
            /// </summary>
            IsInDeploy = 0x4, // 0000 0100

            /// <summary>
            /// The curr env is dev.
            /// </summary>
            CurrEnvIsDev = 0x8, // 0000 1000

            /// <summary>
            /// The curr env is prod.
            /// </summary>
            CurrEnvIsProd = 0x10, // 0001 0000

            /// <summary>
            /// The exists in test.
            /// </summary>
            ExistsInTest = 0x20, // 0010 0000

            /// <summary>
            /// The exists in stag.
            /// </summary>
            ExistsInStag = 0x40, // 0100 0000

            /// <summary>
            /// The curr env is test.
            /// </summary>
            CurrEnvIsTest = 0x80, // 1000 0000

            /// <summary>
            /// The curr env is stag.
            /// </summary>
            CurrEnvIsStag = 0x100 // 0001 0000 0000
        }

        /// <summary>
        /// Enum.IsDefined accepts only a single named value such as 0, 1 or 0x100. A combined mask
        /// such as 3 (ExistsInDev | ExistsInProd) returns false.
        /// </summary>
        public static bool CalculatePropertyValidMetadataState(int metadataState)
        {
            return System.Enum.IsDefined(typeof(MetadataState), metadataState) ? true : false;
        }

        /// <summary>
        /// True when either the ExistsInProd bit (0x2) or the IsInDeploy bit (0x4) is set, whatever
        /// else is set. Example: 0x6 gives true, 0x9 gives false.
        /// </summary>
        public static bool CalculatePropertyIsInProduction(int metadataState)
        {
            if ((metadataState & (int)MetadataState.ExistsInProd) == (int)MetadataState.ExistsInProd
                || (metadataState & (int)MetadataState.IsInDeploy) == (int)MetadataState.IsInDeploy)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the ExistsInProd bit (0x2) matters here. IsInDeploy alone (0x4) returns false,
        /// unlike CalculatePropertyIsInProduction.
        /// </summary>
        public static bool CalculatePropertyUpdateMetadateStateDetails(int metadataState)
        {
            if ((metadataState & (int)MetadataState.ExistsInProd) == (int)MetadataState.ExistsInProd)
            {
                return true;
            }

            return false;
        }

       


    }
    }
