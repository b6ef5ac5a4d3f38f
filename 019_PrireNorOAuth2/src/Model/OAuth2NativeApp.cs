
/*
 * Registers the built-in client applications, each by a name string and a fixed Guid, and exposes
 * them as two lists for lookups. Names and IDs are built lazily on their first read from the same
 * eight fields in the same order, so position i in one list and position i in the other describe
 * the same application. Adding an application therefore takes a name field, an id field and one
 * Add in each getter at matching positions.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.OAuth2.Model
{
    public class OAuth2NativeApp
    {
        public static readonly string MOBILE_APPLICATION_NAME = "bz:oauth:2.0:client:prirenor.mobile.application.client";
        public static readonly Guid MOBILE_APPLICATION_ID = new Guid("FDE6A9A4-FCA2-44DD-BF81-37BE71D5B76B");

        public static readonly string IMC_APPLICATION_NAME = "bz:oauth:2.0:client:prirenor.imc.application.client";
        public static readonly Guid IMC_APPLICATION_ID = new Guid("CBEDB227-C18E-43BC-9312-7FA8F64A6669");

        public static readonly string SITES_METADATA_APPLICATION_NAME = "bz:oauth:2.0:client:prirenor.sites.metadata.application.client";
        public static readonly Guid SITES_METADATA_APPLICATION_ID = new Guid("2693665E-A3FC-42FB-AD58-3656A280C8D6");

        public static readonly string SITES_DATA_APPLICATION_NAME = "bz:oauth:2.0:client:prirenor.sites.data.application.client";
        public static readonly Guid SITES_DATA_APPLICATION_ID = new Guid("F03E5C74-A198-408C-8120-FA51B5782128");

        public static readonly string SITES_IMAGES_APPLICATION_NAME = "bz:oauth:2.0:client:prirenor.sites.images.application.client";
        public static readonly Guid SITES_IMAGES_APPLICATION_ID = new Guid("979639B1-4178-463F-B638-6E8AA7529506");

        public static readonly string PRIRENOR_OAUTH2_LIBRARY_APPLICATION_NAME = "bz:oauth:2.0:client:prirenor.oauth2.library";
        public static readonly Guid PRIRENOR_OAUTH2_LIBRARY_APPLICATION_ID = new Guid("60703B60-D422-4712-9ECD-91CE646ED680");

        public static readonly string PRIRENOR_WORKPORTAL_APPLICATION_NAME = "bz:oauth:2.0:client:prirenor.workportal";
        public static readonly Guid PRIRENOR_WORKPORTAL_APPLICATION_ID = new Guid("29155968-B093-4F6E-B58E-F4C0A8D2CDF1");

        /// <summary>
        /// Uses a different prefix from the other names but is still added to Names like the rest.
        /// </summary>
        public static readonly string PRIRENOR_ERRORLOGS_APPLICATION_NAME = "bz:errorlogs:1.0:client:prirenor.workportal.admin.errorlogs";
        public static readonly Guid PRIRENOR_ERRORLOGS_APPLICATION_ID = new Guid("204C4C41-7012-4BCF-8328-3EE214BEBCF1");

        /// <summary>
        /// Cache behind Names; null until the first read fills it, after which every read returns
        /// this same instance, so a caller that adds or removes items changes what all later
        /// readers see.
        /// </summary>
        private static List<string> _nativeApplications;

        public static List<string> Names
        {
            get
            {
                // Filled on first access only; the order here, starting with IMC rather than
                // following the field declarations, must match the IDs getter so Names[i] and
                // IDs[i] stay paired.
                if (_nativeApplications == null)
                {
                    _nativeApplications = new List<string>();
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
        /// Cache behind IDs, filled and shared the same way as the Names cache.
        /// </summary>
        private static List<Guid> _nativeApplicationIds;

        public static List<Guid> IDs
        {
            get
            {
                // Same order as the Names getter; moving one entry here without the other breaks
                // the index pairing.
                if (_nativeApplicationIds == null)
                {
                    _nativeApplicationIds = new List<Guid>();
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
