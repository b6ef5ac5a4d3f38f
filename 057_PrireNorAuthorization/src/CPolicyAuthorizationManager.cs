/*
 * Checks create, modify and manage permissions on one policy identified by guid. An undecided
 * answer to any of them falls back to HasFullControl, which asks the service for FullControl on
 * the same policy and does not fall back again.
 */
using Prirenor.MD.BusinessEntities.Security;
using PrireNor.Defs;
using System;

namespace PrireNor.Authorization
{
	//**************************************************************
	//Class: 		CPolicyAuthorizationManager.cs
	//Description:	Verifica los permisos de la poliza
	//Creation date: 21/11/2012
	//**************************************************************
	public class CPolicyAuthorizationManager : CObjectAuthorizationManager
	{
		/// <summary>
		/// The guid is stored as given, with no id lookup.
		/// </summary>
		public CPolicyAuthorizationManager(Guid guidPolicy) : base(AuthorizationObjectType.Policy, guidPolicy)
		{
		}

		public override bool HasFullControl(ICredential oCredential)
		{
			return IsPermissionGranted(oCredential, AuthorizationPermissionType.FullControl);
		}

		public bool CanCreateRecords(ICredential oCredential)
		{
			return IsPermissionGranted(oCredential, AuthorizationPermissionType.Create);
		}

		public bool CanModifyRecords(ICredential oCredential)
		{
			return IsPermissionGranted(oCredential, AuthorizationPermissionType.Modify);
		}

		public bool CanAdminRecords(ICredential oCredential)
		{
			return IsPermissionGranted(oCredential, AuthorizationPermissionType.Manage);
		}

		public PolicyPermissions GetPolicyPermissions(ICredential oCredential)
		{
			PolicyPermissions oPolicyPermissions;
			oPolicyPermissions.bCanCreateRecords = CanCreateRecords(oCredential);
			oPolicyPermissions.bCanModifyRecords = CanModifyRecords(oCredential);
			// The view flag carries the Manage result from CanAdminRecords; the struct receives
			// three service checks.
			oPolicyPermissions.bCanViewData = CanAdminRecords(oCredential);
			return oPolicyPermissions;
		}

	}
}
