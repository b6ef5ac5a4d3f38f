/*
 * Looks up WFUSER records and maps them to user-information objects for ad hoc processes, keyed
 * either by numeric id or by guid. Both list methods share one path: GetFilterExpression turns the
 * filter into a condition, the condition is run through the default persistence manager with or
 * without a row limit, and each entity is read by XPath into a value object. Results are ordered
 * by full name. A filter with no ids and no name yields no condition and therefore no users.
 * Pictures are added only on request, as base64 of a 50 by 50 thumbnail.
 */
using System;
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager.Persistence;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.AdhocProcesses;
using PrireNor.Web.Interfaces.AdhocProcesses.Model;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.ServiceLocator;
using LanguageExt;
using Prirenor.Injection.Attributes;

namespace PrireNor.EntityManager.Services.AdhocProcesses
{
	/// <summary>
	/// Adhoc process user service
	/// </summary>
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
	public class AdhocUserService : IAdhocUserService
	{
        public IEnumerable<UserInfoVO> GetUserInformation(UserFilterVO filter)
        {
            // The projection is lazy: each entity is read by XPath, and its thumbnail loaded, only
            // when the ordered result is enumerated.
            var users = GetWFUserBaseEntities(filter).Select(baseEntity => new UserInfoVO
            {
                Id           = baseEntity.getId(),
                FullName     = Convert.ToString(baseEntity.getXPath("fullName")),
                Enabled      = Convert.ToBoolean(baseEntity.getXPath("enabled")),
                EnabledForAssignation = Convert.ToBoolean(baseEntity.getXPath("enabledForAssignation")),
                Picture      = filter.IncludePicture ? GetUserPictureBase64(baseEntity) : null
            });
            return users.OrderBy(s => s.FullName);
        }

        public IEnumerable<UserInfoGuidVO> GetUserInformationGuid(UserFilterVO filter)
        {
            var users = GetWFUserBaseEntities(filter).Select(baseEntity => new UserInfoGuidVO
            {
                Id = baseEntity.GetGuid(),
                FullName = Convert.ToString(baseEntity.getXPath("fullName")),
                Enabled = Convert.ToBoolean(baseEntity.getXPath("enabled")),
                EnabledForAssignation = Convert.ToBoolean(baseEntity.getXPath("enabledForAssignation")),
                Picture = filter.IncludePicture ? GetUserPictureBase64(baseEntity) : null
            });
            return users.OrderBy(s => s.FullName);
        }

		/// <summary>
		/// Wraps the single id in a filter; FirstOrDefault gives null when that user is not
		/// returned.
		/// </summary>
		public UserInfoVO GetUserInformation(long idUser, bool includePicture = false)
		{
            return GetUserInformation(new UserFilterVO(new System.Collections.Generic.HashSet<long>() { idUser }, null, includePicture)).FirstOrDefault();
		}

        private static IEnumerable<IBaseEntity> GetWFUserBaseEntities(UserFilterVO filter)
        {
            var conditions = GetFilterExpression(filter);
            // A MaxRows of 0 means no row limit. Any other value is passed on as the row count,
            // and an empty condition gives an empty sequence either way.
            if (filter.MaxRows == 0)
                return conditions.Some(GetWFUserBaseEntities)
                                 .None(Enumerable.Empty<IBaseEntity>);
            return conditions.Some(e => GetTopNWFUserBaseEntities(e, filter.MaxRows))
                             .None(Enumerable.Empty<IBaseEntity>);
        }

        /// <summary>
        /// Example: UserIds {3,7} with FullName "Ann" gives "1=1  AND idUser IN (3,7)  AND fullName
        /// LIKE '%Ann%'  AND enabled = true". Single quotes in the name are doubled, and whenever
        /// any condition is built only enabled users match.
        /// </summary>
        private static Option<string> GetFilterExpression(UserFilterVO filter)
        {
            string query = null;

            if (filter.UserGuidIds?.Count > 0)
                query = $" AND guidUser IN ({GuidsToString(filter, ",")}) ";

            if (filter.UserIds?.Count > 0)
                query = $" AND idUser IN ({string.Join(",", filter.UserIds)}) ";

            if (!string.IsNullOrEmpty(filter.FullName))
                query += $" AND fullName LIKE '%{filter.FullName.Replace("'", "''")}%' ";

            if (!string.IsNullOrEmpty(query))
                query = $"1=1 {query} AND enabled = true";

            // A null string converts to None, which callers turn into an empty result instead of a
            // query.
            return query;
        }

        private static IEnumerable<IBaseEntity> GetWFUserBaseEntities(string e)
        {
			return ((PersistenceManager)PersistenceManagerFactory.getDefaultPersistenceManager()).getEntities("WFUSER", e).Cast<IBaseEntity>();
		}

		private static IEnumerable<IBaseEntity> GetTopNWFUserBaseEntities(string e, int maxRows)
		{
			return ((PersistenceManager)PersistenceManagerFactory.getDefaultPersistenceManager()).getEntities("WFUSER", e, maxRows, false).Cast<IBaseEntity>();
		}

		private static string GuidsToString(UserFilterVO filter, string separator)
        {
            string userGuids = "";
            // Each guid is lowercased and wrapped in double quotes, and the trailing comma is
            // removed. Callers reach this only when UserGuidIds is not empty, so the Remove never
            // gets a negative index.
            foreach (var guidUser in filter.UserGuidIds)
            {
                userGuids += "\"" + guidUser.ToString().ToLower() + "\",";
            }
            return userGuids.Remove(userGuids.Length - 1);
        }

        private static string GetUserPictureBase64(IBaseEntity baseEntity)
        {
            // Anything other than a byte array, including a missing picture, gives null.
            var picture = baseEntity.getXPath("thumbnail(userPicture.data, 50, 50)") as byte[];
            return picture == null
                 ? null
                 : Convert.ToBase64String(picture);
        }
	}
}
