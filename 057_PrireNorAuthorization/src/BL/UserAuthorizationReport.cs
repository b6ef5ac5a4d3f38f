using PrireNor.Authorization.Model;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Security;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.Authorization.BL
{
    /// <summary>
    /// This class have the responsibility to get users that have a authorization concreted.
    /// </summary>
	[DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
	public class UserAuthorizationReport : IUserAuthorizationReport
	{
		#region Public methods

		/// <summary>
		/// Determines whether the specified user has authorization.
		/// </summary>
		/// <param name="user">The user.</param>
		/// <param name="authorization">The authorization.</param>
		/// <returns></returns>
		public bool HasAuthorization(UserAuthorizationInfo user, Prirenor.Metadata.Authorization.Authorization authorization)
		{
			// With no item list the rule restricts nobody, so every user passes. An empty but
			// non-null list gives zero counts and falls through to the final check, which returns
			// false.
			if (authorization.Items == null)
			{
				return true;
			}

			// Both lookups are memoized per authorization Id for the life of this instance (one
			// per request). A later change to the same rule's items is not seen. Id must have a
			// value or .Value throws.
			var includeAuthorizations = cacheInclude.ContainsKey(authorization.Id.Value) ?
				cacheInclude[authorization.Id.Value] :
				GetAuthorizationToCacheInclude(authorization, AuthorizationJsonPermissionStatus.Allow);

			var excludeAuthorizations = cacheExclude.ContainsKey(authorization.Id.Value) ?
				cacheExclude[authorization.Id.Value] :
				GetAuthorizationToCacheExclude(authorization, AuthorizationJsonPermissionStatus.Deny);

			// Each total sums roles, groups and stakeholders. A rule only counts as include-only
			// or exclude-only when the other side has zero entries across all three.
			var countInclude = CountAuthorizations(includeAuthorizations);
			var countExclude = CountAuthorizations(excludeAuthorizations);

			// Include-only rule: the user passes only when one of their roles, groups or
			// stakeholders is listed.
			if (countInclude > 0 && countExclude == 0)
			{
				return ContainsAuthorization(user, includeAuthorizations);
			}

			// Exclude-only rule: everyone passes except users matching a listed entry.
			if (countInclude == 0 && countExclude > 0)
			{
				return !ContainsAuthorization(user, excludeAuthorizations);
			}

			// Both lists filled: the user must match include and must not match exclude. With
			// neither list filled, this returns false.
			return countInclude > 0 && countExclude > 0 && !ContainsAuthorization(user, excludeAuthorizations) && ContainsAuthorization(user, includeAuthorizations); ;
		}

		#endregion Public methods

		#region Support methods

		/// <summary>
		/// Counts the authorizations.
		/// </summary>
		/// <param name="includeAuthorization">The include authorization.</param>
		/// <returns></returns>
		private int CountAuthorizations(Dictionary<AuthorizationItemType, Dictionary<Guid, AuthorizationJsonItem>> includeAuthorization)
		{
			int count = 0;
			// For example, 2 roles, 0 groups and 1 stakeholder give 3.
			includeAuthorization.ToList().ForEach(elem =>
				{
					count += elem.Value.Count;
				});

			return count;
		}

		#region Cache Implementation

		/// <summary>
		/// Cache include dictionary
		/// </summary>
		private Dictionary<Guid, Dictionary<AuthorizationItemType, Dictionary<Guid, AuthorizationJsonItem>>> cacheInclude = new Dictionary<Guid, Dictionary<AuthorizationItemType, Dictionary<Guid, AuthorizationJsonItem>>>();
      
        /// <summary>
		/// Cache exclude dictionary
		/// </summary>
		private Dictionary<Guid, Dictionary<AuthorizationItemType, Dictionary<Guid, AuthorizationJsonItem>>> cacheExclude = new Dictionary<Guid, Dictionary<AuthorizationItemType, Dictionary<Guid, AuthorizationJsonItem>>>();

        /// <summary>
		/// Get authorizations cache include
		/// </summary>
		/// <param name="authorization">Metadata.Authorization.Authorization</param>
		/// <param name="authorizationJsonPermissionStatus">Metadata.Authorization.AuthorizationJsonPermissionStatus</param>
		/// <returns></returns>
		private Dictionary<AuthorizationItemType, Dictionary<Guid, AuthorizationJsonItem>> GetAuthorizationToCacheInclude(Prirenor.Metadata.Authorization.Authorization authorization, AuthorizationJsonPermissionStatus authorizationJsonPermissionStatus)
		{
			var includeAuthorizations = GetIncludeAuthorization(authorization, authorizationJsonPermissionStatus);

			// Add throws on a duplicate key, so this must only run after the ContainsKey miss in
			// HasAuthorization.
			cacheInclude.Add(authorization.Id.Value, includeAuthorizations);
			return includeAuthorizations;
		}

        /// <summary>
		/// Get authorizations cache exclude
		/// </summary>
		/// <param name="authorization">Metadata.Authorization.Authorization</param>
		/// <param name="authorizationJsonPermissionStatus">Metadata.Authorization.AuthorizationJsonPermissionStatus</param>
		/// <returns></returns>
		private Dictionary<AuthorizationItemType, Dictionary<Guid, AuthorizationJsonItem>> GetAuthorizationToCacheExclude(Prirenor.Metadata.Authorization.Authorization authorization, AuthorizationJsonPermissionStatus authorizationJsonPermissionStatus)
		{
			// Same builder as the include side, filtered by the Exclude status instead.
			var excludeAuthorizations = GetIncludeAuthorization(authorization, authorizationJsonPermissionStatus);

			cacheExclude.Add(authorization.Id.Value, excludeAuthorizations);
			return excludeAuthorizations;
		}

		/// <summary>
		/// Gets the include authorization dictionary.
		/// </summary>
		/// <param name="authorization">The authorization.</param>
		/// <param name="authorizationJsonPermissionStatus">The authorization json permission status.</param>
		/// <returns></returns>
		private static Dictionary<AuthorizationItemType, Dictionary<Guid, AuthorizationJsonItem>> GetIncludeAuthorization(Prirenor.Metadata.Authorization.Authorization authorization, AuthorizationJsonPermissionStatus authorizationJsonPermissionStatus)
		{
			// All three item types are always present as keys, even when empty.
			// ContainsAuthorization indexes them without a check and relies on this.
			return new Dictionary<AuthorizationItemType, Dictionary<Guid, AuthorizationJsonItem>>() {
				{ AuthorizationItemType.Role, GetDictionaryAuthorization(authorization, AuthorizationItemType.Role, authorizationJsonPermissionStatus)},
                { AuthorizationItemType.UserGroup, GetDictionaryAuthorization(authorization, AuthorizationItemType.UserGroup, authorizationJsonPermissionStatus)},
                { AuthorizationItemType.Stakeholder, GetDictionaryAuthorization(authorization, AuthorizationItemType.Stakeholder, authorizationJsonPermissionStatus)}
			};
		}

		/// <summary>
		/// Gets the dictionary authorizations.
		/// </summary>
		/// <param name="authorization">The authorization.</param>
		/// <param name="authorizationItemType">The authorization item type.</param>
		/// <param name="authorizationJsonPermissionStatus">The authorization json permission status.</param>
		/// <returns></returns>
		private static Dictionary<Guid, AuthorizationJsonItem> GetDictionaryAuthorization(Prirenor.Metadata.Authorization.Authorization authorization, AuthorizationItemType authorizationItemType, AuthorizationJsonPermissionStatus authorizationJsonPermissionStatus)
		{
			// An item qualifies when any of its permissions has the requested status. An item
			// holding both statuses lands in both lists. Items with null Permissions are skipped.
			// A repeated item Id makes ToDictionary throw.
			return authorization.Items.Where(a => a.Type == authorizationItemType && a.Permissions?.FirstOrDefault(c => c.Status == authorizationJsonPermissionStatus) != null).ToDictionary(x => x.Id.Value, c => c);
		}
        #endregion

        #region Validations

        /// <summary>
		/// Validate if the user contain the authorization
		/// </summary>
		/// <param name="user">The user.</param>
		/// <param name="authorizations">The authorizations.</param>
		/// <returns></returns>
		private bool ContainsAuthorization(UserAuthorizationInfo user, Dictionary<AuthorizationItemType, Dictionary<Guid, AuthorizationJsonItem>> authorizations)
		{
			// Any single match is enough. The order only affects which check short-circuits, not
			// the result.
			if (VerificateAuthorizationItem(user.Roles, authorizations[AuthorizationItemType.Role]))
			{
				return true;
			}

			if (VerificateAuthorizationItem(user.UserGroups, authorizations[AuthorizationItemType.UserGroup]))
			{
				return true;
			}

			if (VerificateAuthorizationItem(user.Stakeholders, authorizations[AuthorizationItemType.Stakeholder]))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Verificates if users have the authorization item.
		/// </summary>
		/// <param name="authorizationsUsers">The authorizations users.</param>
		/// <param name="authorizations">The authorizations.</param>
		/// <returns></returns>
		private bool VerificateAuthorizationItem(List<AuthorizationInfo> authorizationsUsers, Dictionary<Guid, AuthorizationJsonItem> authorizations)
		{
			// The user's list must not be null. An empty list never matches.
			foreach (var item in authorizationsUsers)
			{
				if (authorizations.ContainsKey(item.GuidAuthorization))
				{
					return true;
				}
			}

			return false;
		}
        #endregion Validations

        #endregion Support methods
    }
}
