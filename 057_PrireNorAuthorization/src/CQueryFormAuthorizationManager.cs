using Prirenor.Metadata.Authorization;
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
		public CQueryFormAuthorizationManager(int idQueryForm) : base(AuthorizationObjectType.QueryForm , idQueryForm)
		{
		}

		/// <summary>
		/// Takes a GUID directly, so no ID lookup is done.
		/// </summary>
		public CQueryFormAuthorizationManager(Guid guidQueryForm) : base(AuthorizationObjectType.QueryForm, guidQueryForm)
		{
		}

		/// <summary>
		/// Always false: view, export and analyze need an explicit Allow.
		/// </summary>
		public override bool HasFullControl(ICredential oCredential)
		{
			return false;
		}

		public bool CanViewRecords(ICredential oCredential)
		{
			return IsPermissionGranted(oCredential, AuthorizationPermissionType.ViewRecords);
		}
		
		public bool CanExportRecords(ICredential oCredential)
		{
			return IsPermissionGranted(oCredential, AuthorizationPermissionType.ExportRecords);
		}

		public bool CanAnalizeRecords(ICredential oCredential)
		{
			return IsPermissionGranted(oCredential, AuthorizationPermissionType.AnalizeData);
		}

		public QueryFormPermissions GetQueryFormPermissions(ICredential oCredential)
		{
			QueryFormPermissions oQueryFormPermissions;
			oQueryFormPermissions.bCanViewData = CanViewRecords(oCredential);
			oQueryFormPermissions.bCanExportData = CanExportRecords(oCredential);
			// Each flag is a separate service call.
			oQueryFormPermissions.bCanAnalizeData = CanAnalizeRecords(oCredential);
			return oQueryFormPermissions;
		}

	}
}
