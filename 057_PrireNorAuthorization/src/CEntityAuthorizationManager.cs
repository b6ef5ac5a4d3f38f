/*
 * Checks permissions on one entity, by default a parametric one, through the base class.
 * Credentials in role 9999 are refused before the service is asked in every check except
 * CanAdminRecords. Any undecided answer falls back to a FullControl check that refuses that role
 * as well.
 */
using Prirenor.MD.BusinessEntities.Security;
using PrireNor.Cache;
using PrireNor.Defs;

namespace PrireNor.Authorization
{
	//**************************************************************
	//Class: 		CEntityAuthorizationManager.cs
	//Description:	Verifica los permisos de la entidad
	//Creation date: 02/12/2004 15:00
	//**************************************************************
	public class CEntityAuthorizationManager : CObjectAuthorizationManager
	{
		/// <summary>
		/// The object type parameter lets callers run the same checks against another authorization
		/// object type; the integer id is turned into a guid under that type.
		/// </summary>
		public CEntityAuthorizationManager(int idEnt, AuthorizationObjectType objectType = AuthorizationObjectType.ParametricEntities) : base(objectType, idEnt)
		{
		}

		public override bool HasFullControl(ICredential oCredential)
		{
			//Check the anonymous credential
			if (oCredential.IsInRole(9999))
			{
				return false;
			}
			return IsPermissionGranted(oCredential, AuthorizationPermissionType.FullControl);
		}

		public bool CanModifyRecords(ICredential oCredential)
		{
			//Check the anonymous credential
			if (oCredential.IsInRole(9999))
			{
				return false;
			}
			return IsPermissionGranted(oCredential, AuthorizationPermissionType.Modify);
		}

		public bool CanDeleteRecords(ICredential oCredential)
		{
			//Check the anonymous credential
			if (oCredential.IsInRole(9999))
			{
				return false;
			}
			return IsPermissionGranted(oCredential, AuthorizationPermissionType.Delete);
		}

		/// <summary>
		/// There is no role 9999 test here, so Manage is decided by the service alone, with the
		/// usual fallback to HasFullControl.
		/// </summary>
		public bool CanAdminRecords(ICredential oCredential)
		{
			return IsPermissionGranted(oCredential, AuthorizationPermissionType.Manage);
		}

		public bool CanCreateRecords(ICredential oCredential)
		{
			//Check the anonymous credential
			if (oCredential.IsInRole(9999))
			{
				return false;
			}
			return IsPermissionGranted(oCredential, AuthorizationPermissionType.Create);
		}

		public EntityPermissions GetEntityPermissions(ICredential oCredential)
		{
			EntityPermissions oEntityPermissions;
			oEntityPermissions.bCanModifyRecords = CanModifyRecords(oCredential);
			oEntityPermissions.bCanDeleteRecords = CanDeleteRecords(oCredential);
			// The view flag is filled from the Manage check in CanAdminRecords, not from a
			// ViewData check.
			oEntityPermissions.bCanViewData = CanAdminRecords(oCredential);
			oEntityPermissions.bCanCreateRecords = CanCreateRecords(oCredential);
			return oEntityPermissions;
		}
	}
}
