/*
 * Clears cached user and delegation data after a user is saved, using values that a
 * PrepareUserDataToCleanProcessor gathered earlier and that are passed in at construction.
 * ProcessAction runs the cleanup only for an EntityScopeContext with a SAVEUSER or
 * SAVEUSERPREFERENCES action, and passes any other request through unchanged. The cleanup clears
 * the delegation cache for the old delegates and then the new ones. It then clears the user
 * manager's caches and finally updates the by-pass login configuration.
 */
namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    using System;
    using System.Collections.Generic;

    using Prirenor.Injection;

    using PrireNor.Authentication;
    using PrireNor.Organization;
    using PrireNor.PAL.Util;
    using PrireNor.Organization.UserDelegate;
    using PrireNor.Render.JQuery.Model.Request;
    using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
    using PrireNor.Render.JQuery.Trace;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;

    internal class CleanUserCacheProcessor : ActionHandler
    {
        /// <summary>
        /// Resolved from the service locator on first use only, so requests that skip the cleanup
        /// never touch the delegation manager.
        /// </summary>
        readonly System.Lazy<IUserDelegationManager> _userDelegationManager =
            new System.Lazy<IUserDelegationManager>(() => ServiceLocator.GlobalLazyComponentForLegacyCode<IUserDelegationManager>.Service);

        /// <summary>
        /// Holds the user values gathered before the save, so its data must already be filled in
        /// when ProcessAction runs.
        /// </summary>
        private readonly PrepareUserDataToCleanProcessor preparedData;

        #region Constructor

        /// <summary>
        ///     Constructor method
        /// </summary>
        internal CleanUserCacheProcessor(PrepareUserDataToCleanProcessor preparedData)
        {
            this.preparedData = preparedData;
        }

        #endregion

        /// <summary>
        ///     Process the action for this current request info
        /// </summary>
        /// <param name="requestInfo">Request info</param>
        /// <returns>New request info image</returns>
        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            // Both conditions must hold: a SAVEUSER action on a non-entity scope context, for
            // example, clears nothing.
            if (requestInfo.RequestContext.CurrentScopeContext is EntityScopeContext
                && (requestInfo.Action == Actions.SAVEUSER || requestInfo.Action == Actions.SAVEUSERPREFERENCES))
            {
                // IdUser is turned into a string here and parsed back with int.Parse for the
                // delegation calls.
                CleanUserCache(
                    preparedData.UserDomain,
                    preparedData.UserName,
                    Convert.ToString(preparedData.IdUser),
                    preparedData.IdEntity,
                    preparedData.Delegates,
                    preparedData.OldDelegates,
                    preparedData.GuidUser);
            }

            // Return the request info ok!
            return requestInfo;
        }

        /// <summary>
        ///     Clean all data associates with the user cache, but in special situations this method
        ///     clean the cache associate with an old user (that his identifier changed)
        /// </summary>
        private void CleanUserCache(
            string userDomain,
            string userName,
            string idUser,
            int idEntity,
            List<int> delegates,
            List<int> oldDelegates,
            Guid guidUser)
        {
            // Clearing both lists removes cache entries for delegates that were dropped as well as
            // for the ones now assigned.
            _userDelegationManager.Value.ClearCache(int.Parse(idUser), oldDelegates);
            _userDelegationManager.Value.ClearCache(int.Parse(idUser), delegates);
            IUserManager userManager = new CUserManager();
            userManager.CleanAllUserCache(userDomain, userName, idUser, idEntity, guidUser);
            // Runs after the user caches are cleared, so the by-pass login update follows the
            // cleanup.
            new BL.CBLConfiguration().UpdateByPassLogin();
        }

        private string GetAuthenticationCacheKey(string domain, string username)
        {
            // Builds an upper-cased "DOMAIN\USER" key, so domain "corp" and user "ann" give
            // "CORP\ANN".
            return domain.ToUpper() + @"\" + username.ToUpper();
        }
    }
}
