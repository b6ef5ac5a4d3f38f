/*
 * A process-wide singleton lists the cached application ids and keeps those for which a credential
 * is granted Use. The id list comes from the global cache, or from the application service on a
 * miss. Each id is turned into a guid through the web authorization manager before the inherited
 * permission check runs. Because HasFullControl is false here, only an explicit Allow counts.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Prirenor.Injection;
using Prirenor.MD.BusinessEntities.Security;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Defs.Authorization;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Authorization
{
    public class CApplicationAuthorizationManager : CObjectAuthorizationManager
    {
        //****** Singleton

        private CApplicationAuthorizationManager() : base(AuthorizationObjectType.Applications, -1)
        {
            
        }

        public static CApplicationAuthorizationManager GetApplicationAuthorizationManager()
        {
            return m_oApplicationAuthorizationManager;
        }

        /// <summary>
        /// Built by the static initializer, so all callers share one instance; the -1 id makes the
        /// base constructor skip the guid lookup.
        /// </summary>
        private static readonly CApplicationAuthorizationManager m_oApplicationAuthorizationManager = new CApplicationAuthorizationManager();

        //****** Methods

        private ArrayList GetApplications()
        {
            // A miss returns null, which triggers one service fetch whose list is then cached for
            // later calls.
            var applications = (ArrayList)CCacheManager.GlobalCache.GetData("APPAUTH", "ALL");
            if (applications == null)
            {
                var service = new Services.ApplicationAuthorizationManagerService();
                applications = service.GetApplications();
                CCacheManager.GlobalCache.Add("APPAUTH", "ALL", applications);
            }

            return applications;
        }

        public ReadOnlyCollection<int> GetAuthorizedApplications(ICredential credential)
        {
            var iApplicationIDs = new List<int>();

            var oAppList = GetApplications();
            // Each element is cast to int, so the cached list must hold only integer ids.
            foreach (int iAppID in oAppList)
            {
                var guid = ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppAuthorizationManager>.Service.GetObjectGuid(AuthorizationObjectType.Applications, iAppID);
                if (this.IsPermissionGranted(credential, AuthorizationPermissionType.Use, guid))
                    iApplicationIDs.Add(iAppID);
            }

            return iApplicationIDs.AsReadOnly();
        }


        public override bool HasFullControl(ICredential oCredential)
        {
            return false;
        }
    }
}
