using System;
using System.Collections.Generic;
using Prirenor.Metadata;
using PrireNor.Authorization.Services;
using Prirenor.Injection;
using Prirenor.MD.BusinessEntities.Security;
using PrireNor.Defs;
using Prirenor.Catalog;
using Prirenor.BusinessEntities;
using PrireNor.Rules;

namespace PrireNor.Authorization
{
	/// <summary>
	/// bAll chooses between whole processes and their versions. GetWFClassAuthorizedItems returns
	/// the permitted ids and also fills authorizedItemsVSubProc through ref, so callers must pass a
	/// variable and read it afterwards.
	/// </summary>
	public interface ICProcessAuthorizationManagerHelper
	{
		/// <summary>
		/// Returns a list of all process authorized for the user
		/// </summary>
		/// <param name="bAll">Parameter that indicates if we want to retrieve the process or the processs version</param>
		/// <returns>Process List with all id's</returns>
		List<WfClassIds> GetWfClassItems(bool bAll, Prirenor.Metadata.Cache.ICacheManager cacheManager, IProcessAuthorizationManagerService oDA);

		/// <summary>
		/// Returns a list of the process Id's
		/// </summary>
		/// <param name="oAuthorizationPermission">The authorization permissions type.</param>
		/// <param name="oObjectType">Type of the object.</param>
		/// <param name="bAll">Parameter that indicates if we want to retrieve all the processes</param>
		/// <param name="authorizedItemsVSubProc">processes data.</param>
		/// <returns>List with process identifications</returns>
		List<int> GetWFClassAuthorizedItems(ICredential oCredential, AuthorizationPermissionType oAuthorizationPermission, AuthorizationObjectType oObjectType, bool bAll, Prirenor.Metadata.Cache.ICacheManager cacheManager, ref string authorizedItemsVSubProc);
	}
}
