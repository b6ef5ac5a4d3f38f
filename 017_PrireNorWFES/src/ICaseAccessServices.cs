/*
 * Defines the contract for granting, reading, revoking and clearing access to cases. Access is
 * keyed either by a case-access id or by the case id, and GetIdCaseAccess maps a case to its
 * access id, which may be absent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Security.Principal;


using PrireNor.Authentication;
using PrireNor.Commons;
using PrireNor.Commons.Exceptions;
using PrireNor.Defs;
using PrireNor.Log;
using PrireNor.Organization;
using PrireNor.Scheduler;
using Prirenor.Scheduler.Framework;

using Prirenor.DA;
using PrireNor.Log;
using Prirenor.Trace;
using Prirenor.UtilCommon;

namespace PrireNor.WFES
{
	/// <summary>
	/// Exposes access methods to work with the public access of new forms (<see cref="CFormPermissions"/>).
	/// </summary>
	public interface ICaseAccessServices
	{
		#region Grant methods
		/// <summary>
		/// Grant overloads name the access by idCaseAccess or by idCase, and the user by id, by a
		/// user name with domain, or as a list of ids.
		/// </summary>
		void GrantCaseAccess( int idCaseAccess, int idUser );
		void GrantCaseAccess( int idCaseAccess, string userNameAndDomain );
		void GrantCaseAccessByIdCase( int idCase, int idUser );
		void GrantCaseAccessByIdCase( int idCase, System.Collections.Generic.List<int> users);
		#endregion

		#region Get methods
		DataTable GetCaseContextByRadnumber( string radNumber );
		DataTable GetCaseContextByIdCase( int idCase );
		#endregion

		#region Revoke methods
		/// <summary>
		/// Revoke overloads mirror the grant overloads one for one.
		/// </summary>
		void RevokeCaseAccess( int idCaseAccess, int idUser );
		void RevokeCaseAccess( int idCaseAccess, string userNameAndDomain );
		void RevokeCaseAccessByIdCase( int idCase, int idUser );
		void RevokeCaseAccessByIdCase( int idCase, System.Collections.Generic.List<int> usersList);
		#endregion

		#region Informational methods
		/// <summary>
		/// Returns int?, which matches the nullable first parameter of IsAccessGranted, so the
		/// result can be passed on directly.
		/// </summary>
		int? GetIdCaseAccess( int idCase );
		bool IsAccessGranted( int? idCaseAccess, int idUser );
		/// <summary>
		/// This overload takes a case id rather than an access id, together with a credential
		/// instead of a user id.
		/// </summary>
		bool IsAccessGranted( int? idCase, ICredential credential );
		bool IsAccessGranted( Guid guid, int idUser );
		/// <summary>
		/// Lists the users by case id; the next method lists them by case-access id.
		/// </summary>
		ArrayList GetCaseAccessUsers( int idCase );
		ArrayList GetCaseAccessUsersByidCaseAccess( int idCaseAccess );
		#endregion

		#region Delete permissions

		/// <summary>
		/// Clear Case Permissions.
		/// </summary>
		/// <param name="idCase">The case's ID.</param>
		void ClearCasePermissions( int idCase );

		/// <summary>
		/// Clear Case Permissions.
		/// </summary>
		/// <param name="casesList">List of cases.</param>
		void ClearCasePermissions( List<int> casesList );

		#endregion
	}
}
