using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Defs.EntityManager.Entities;
using PrireNor.Authentication;
using PrireNor.Authentication.Service;
using PrireNor.Organization;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.BL.User
{
    /// <summary>
    /// The user of the current session: the credential that 100's authentication service loads
    /// for a domain and user name, with the names the web pages read from it.
    /// </summary>
    public class CUser : IDisposable
    {
        /// <summary>
        /// The credential of the loaded user (null until LoadUser is called).
        /// </summary>
        public CCredential Credential { get; protected set; }

        public int idUser
        {
            get { return Credential != null ? Credential.iUserId : -1; }
        }

        public Guid guiUser
        {
            get { return Credential.GuidUser; }
        }

        public string Domain
        {
            get { return Credential.Domain; }
        }

        public string Username
        {
            get { return Credential.UserName; }
        }

        /// <summary>
        /// "domain\username".
        /// </summary>
        public string sSAMAccountName
        {
            get { return Credential.Domain + "\\" + Credential.UserName; }
        }

        public string sSAMAccount
        {
            get { return sSAMAccountName; }
        }

        public string FullName
        {
            get { return Credential.FullName; }
        }

        public string sArea
        {
            get { return Credential.sAreaName; }
        }

        public string sPositionName
        {
            get { return Credential.sPosName; }
        }

        public string sPositionDisplayName
        {
            get { return Credential.sPosDisplayName; }
        }

        public ArrayList Roles
        {
            get { return Credential.Roles; }
        }

        public string TimeZoneName
        {
            get { return Credential.TimeZoneName; }
        }

        public bool OfflineForms
        {
            get { return Credential.OfflineForms; }
        }

        public int IdDelegate
        {
            get { return Credential.IdDelegate; }
        }

        /// <summary>
        /// Full name of the user's delegate; empty when there is none.
        /// </summary>
        public string DelegateName
        {
            get
            {
                if (_delegateName != null)
                {
                    return _delegateName;
                }
                if (Credential.IdDelegate <= 0)
                {
                    return string.Empty;
                }
                using (IUserManager userManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IUserManagerFactory>.Service.CreateUserManager())
                {
                    PrireNor.Organization.CUser delegateUser = userManager.getUser(Credential.IdDelegate);
                    return delegateUser != null ? delegateUser.FullName : string.Empty;
                }
            }
            set { _delegateName = value; }
        }

        private string _delegateName;

        /// <summary>
        /// Stakeholders associated with the user (072's current-user data), from 035's stakeholder facade.
        /// </summary>
        public IEnumerable<StakeholderAssociatedUser> StakeholderAssociated
        {
            get
            {
                return ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.EntityManager.EntityFacade.IStakeHolderFacade>.Service.GetStakeHolderAssociatedUser(idUser)
                    .Select(user => new StakeholderAssociatedUser(user.IdUser, user.IdEntity, user.IdStakeHolder, user.EntityName, user.GuidEntity, user.GuidUser, user.Disabled, user.DisplayName)).ToList();
            }
        }

        /// <summary>
        /// The user's picture (072's current-user data), from 035's user picture service at its own size.
        /// </summary>
        public byte[] UserPicture
        {
            get { return ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.Services.IUserPictureService>.Service.GetUserPicture(idUser, 0, 0, false).BytesData; }
        }

        public bool IsInRole(Guid roleId)
        {
            return Credential.IsInRole(roleId);
        }

        /// <summary>
        /// Loads the user named "domain\username".
        /// </summary>
        public void LoadUser(string sSAMAccountName)
        {
            Credential = (CCredential)ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.LoadCredential(sSAMAccountName);
        }

        public void LoadUser(string domain, string userName)
        {
            Credential = (CCredential)ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.LoadCredential(domain, userName);
        }

        public void Dispose()
        {
        }
    }
}
