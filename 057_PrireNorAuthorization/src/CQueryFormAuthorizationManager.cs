/*
 * Checks view, export and analysis permissions on one query form. The form is identified either by
 * an integer id, resolved to a guid through the web authorization manager, or by a guid used
 * directly. HasFullControl is always false, so an undecided answer ends as refused and only an
 * explicit Allow grants access.
 */
using Prirenor.MD.BusinessEntities.Security;
using PrireNor.Defs;
using System;

namespace PrireNor.Authorization
{


	//**************************************************************
	//Class: 		CQueryFormAuthorizationManager.cs
	//Description:	Verifica los permisos de la consulta
	//Creation date: 24/07/2010 14:00
	//**************************************************************
	public class CQueryFormAuthorizationManager : CObjectAuthorizationManager
	{
		public CQueryFormAuthorizationManager(int idQueryForm) : base(AuthorizationObjectType.QueryForms , idQueryForm)
		{
		}

		public CQueryFormAuthorizationManager(Guid guidQueryForm) : base(AuthorizationObjectType.QueryForms, guidQueryForm)
		{
		}

		public override bool HasFullControl(ICredential oCredential)
		{
			return false;
		}

		public bool CanViewRecords(ICredential oCredential)
		{
			return IsPermissionGranted(oCredential, AuthorizationPermissionType.ViewData);
		}
		
		public bool CanExportRecords(ICredential oCredential)
		{
			return IsPermissionGranted(oCredential, AuthorizationPermissionType.Export);
		}

		public bool CanAnalizeRecords(ICredential oCredential)
		{
			return IsPermissionGranted(oCredential, AuthorizationPermissionType.Analize);
		}

		/// <summary>
		/// Makes three separate service calls, one per flag, so each flag follows its own Allow,
		/// Deny or undecided answer.
		/// </summary>
		public QueryFormPermissions GetQueryFormPermissions(ICredential oCredential)
		{
			QueryFormPermissions oQueryFormPermissions;
			oQueryFormPermissions.bCanViewData = CanViewRecords(oCredential);
			oQueryFormPermissions.bCanExportData = CanExportRecords(oCredential);
			oQueryFormPermissions.bCanAnalizeData = CanAnalizeRecords(oCredential);
			return oQueryFormPermissions;
		}

	}
}
