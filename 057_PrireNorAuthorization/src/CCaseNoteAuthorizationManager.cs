/*
 * Answers case-note permission questions for one note whose integer id is resolved to a guid at
 * construction. Each check asks the base class for one permission. When the answer is neither
 * Allow nor Deny, it falls back to HasFullControl, which asks for FullControl itself.
 */
using Prirenor.MD.BusinessEntities.Security;
using PrireNor.Cache;
using PrireNor.Defs;

namespace PrireNor.Authorization
{
	public class CCaseNoteAuthorizationManager : CObjectAuthorizationManager
	{
		public CCaseNoteAuthorizationManager(int idCaseNote) : base(AuthorizationObjectType.CaseNotes, idCaseNote)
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
		
		public bool CanViewRecords(ICredential oCredential)
		{
			return IsPermissionGranted(oCredential, AuthorizationPermissionType.ViewData);
		}

		public bool CanDeleteRecords(ICredential oCredential)
		{
			return IsPermissionGranted(oCredential, AuthorizationPermissionType.Delete);
		}
		
		/// <summary>
		/// Runs four separate service checks and copies each result into the struct; for example an
		/// undecided Delete still becomes true when FullControl is Allowed.
		/// </summary>
		public CaseNotePermissions GetCaseNotePermissions(ICredential oCredential)
		{
			CaseNotePermissions oCaseNotePermissions;
			oCaseNotePermissions.bCanCreateRecords = CanCreateRecords(oCredential);
			oCaseNotePermissions.bCanModifyRecords = CanModifyRecords(oCredential);
			oCaseNotePermissions.bCanViewData = CanViewRecords(oCredential);
			oCaseNotePermissions.bCanDeleteRecords = CanDeleteRecords(oCredential);
			return oCaseNotePermissions;
		}
		
	}
}
