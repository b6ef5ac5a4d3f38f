/*
 * Lists the built-in native client applications, each as a name string paired with a fixed Guid.
 * Names and IDs expose these as two lists that are built on first read. Both lists use the same
 * order: IMC, mobile, the three sites clients, the OAuth2 library, the work portal and error logs.
 * As a result, index i in Names and index i in IDs describe the same application.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.Defs.Authentication.OAuth2.Model
{
    public class OAuth2NativeApp
    {

        // Mobile Native App
        public static readonly string MOBILE_APPLICATION_NAME = "bz:oauth:2.0:client:prirenor.mobile.application.client";
        /// <summary>
        /// Each *_ID belongs to the *_NAME field just above it. Changing one without the other
        /// breaks the pairing that Names and IDs rely on.
        /// </summary>
        public static readonly Guid MOBILE_APPLICATION_ID = Guid.Parse("FDE6A9A4-FCA2-44DD-BF81-37BE71D5B76B");

        // Prirenor Sync Native App
        public static readonly string IMC_APPLICATION_NAME = "bz:oauth:2.0:client:prirenor.imc.application.client";
        public static readonly Guid IMC_APPLICATION_ID = Guid.Parse("CBEDB227-C18E-43BC-9312-7FA8F64A6669");

        // Prirenor Sites Native Application
        // Metadata
        public static readonly string SITES_METADATA_APPLICATION_NAME = "bz:oauth:2.0:client:prirenor.sites.metadata.application.client";
        public static readonly Guid SITES_METADATA_APPLICATION_ID = Guid.Parse("2693665E-A3FC-42FB-AD58-3656A280C8D6");

        // Data
        public static readonly string SITES_DATA_APPLICATION_NAME = "bz:oauth:2.0:client:prirenor.sites.data.application.client";
        public static readonly Guid SITES_DATA_APPLICATION_ID = Guid.Parse("F03E5C74-A198-408C-8120-FA51B5782128");

        // Images
        public static readonly string SITES_IMAGES_APPLICATION_NAME = "bz:oauth:2.0:client:prirenor.sites.images.application.client";
        public static readonly Guid SITES_IMAGES_APPLICATION_ID = Guid.Parse("979639B1-4178-463F-B638-6E8AA7529506");

        // Library
        public static readonly string PRIRENOR_OAUTH2_LIBRARY_APPLICATION_NAME = "bz:oauth:2.0:client:prirenor.oauth2.library";
        public static readonly Guid PRIRENOR_OAUTH2_LIBRARY_APPLICATION_ID = Guid.Parse("60703B60-D422-4712-9ECD-91CE646ED680");

        // Prirenor WorkPortal
        public static readonly string PRIRENOR_WORKPORTAL_APPLICATION_NAME = "bz:oauth:2.0:client:prirenor.workportal";
        public static readonly Guid PRIRENOR_WORKPORTAL_APPLICATION_ID = Guid.Parse("29155968-B093-4F6E-B58E-F4C0A8D2CDF1");

        // Prirenor Error Logs
        public static readonly string PRIRENOR_ERRORLOGS_APPLICATION_NAME = "bz:errorlogs:1.0:client:prirenor.workportal.admin.errorlogs";
        public static readonly Guid PRIRENOR_ERRORLOGS_APPLICATION_ID = Guid.Parse("204C4C41-7012-4BCF-8328-3EE214BEBCF1");

        /// <summary>
        /// Created on the first read of Names and reused after that. Every caller gets the same
        /// mutable list instance, so a change made by one caller is seen by all the others.
        /// </summary>
        private static List<string> _nativeApplications;
        public static List<string> Names
        {
            get
            {
                if (_nativeApplications == null)
                {
                    _nativeApplications = new List<string>();

                    // IMC is added before mobile, although mobile is declared first. IDs follows
                    // the same order, which keeps the two lists aligned by index.
                    _nativeApplications.Add(IMC_APPLICATION_NAME);
                    _nativeApplications.Add(MOBILE_APPLICATION_NAME);

                    _nativeApplications.Add(SITES_METADATA_APPLICATION_NAME);
                    _nativeApplications.Add(SITES_DATA_APPLICATION_NAME);
                    _nativeApplications.Add(SITES_IMAGES_APPLICATION_NAME);

                    _nativeApplications.Add(PRIRENOR_OAUTH2_LIBRARY_APPLICATION_NAME);
                    _nativeApplications.Add(PRIRENOR_WORKPORTAL_APPLICATION_NAME);
                    _nativeApplications.Add(PRIRENOR_ERRORLOGS_APPLICATION_NAME);

                }
                return _nativeApplications;
            }
        }

        /// <summary>
        /// Built on the first read of IDs, in the same way as Names, and shared as one mutable
        /// instance.
        /// </summary>
        private static List<Guid> _nativeApplicationIds;
        public static List<Guid> IDs
        {
            get
            {
                if (_nativeApplicationIds == null)
                {
                    _nativeApplicationIds = new List<Guid>();

                    // The order must match Names entry for entry. A new application needs its name
                    // and its id added at the same position in both getters.
                    _nativeApplicationIds.Add(IMC_APPLICATION_ID);
                    _nativeApplicationIds.Add(MOBILE_APPLICATION_ID);

                    _nativeApplicationIds.Add(SITES_METADATA_APPLICATION_ID);
                    _nativeApplicationIds.Add(SITES_DATA_APPLICATION_ID);
                    _nativeApplicationIds.Add(SITES_IMAGES_APPLICATION_ID);

                    _nativeApplicationIds.Add(PRIRENOR_OAUTH2_LIBRARY_APPLICATION_ID);
                    _nativeApplicationIds.Add(PRIRENOR_WORKPORTAL_APPLICATION_ID);
                    _nativeApplicationIds.Add(PRIRENOR_ERRORLOGS_APPLICATION_ID);
                }
                return _nativeApplicationIds;
            }
        }
    }
}
