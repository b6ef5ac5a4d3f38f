/*
 * Checks modify and manage permissions on one vocabulary identified by guid. Undecided answers
 * fall back to a FullControl check on the same vocabulary, which ends there.
 */
using Prirenor.MD.BusinessEntities.Security;
using PrireNor.Cache;
using PrireNor.Defs;
using System;

namespace PrireNor.Authorization
{
	//**************************************************************
	//Class: 		CVocabularyAuthorizationManager.cs
	//Description:	Verifica los permisos del vocabulario
	//Creation date: 24/11/2012 14:00
	//**************************************************************
	public class CVocabularyAuthorizationManager : CObjectAuthorizationManager
	{
		public CVocabularyAuthorizationManager(Guid guidVocabulary) : base(AuthorizationObjectType.Vocabulary, guidVocabulary)
		{
		}

		/// <summary>
		/// Asking for FullControl here cannot recurse, since the base class never falls back on a
		/// FullControl request.
		/// </summary>
		public override bool HasFullControl(ICredential oCredential)
		{
			return IsPermissionGranted(oCredential, AuthorizationPermissionType.FullControl);
		}
		
		public bool CanModifyRecords(ICredential oCredential)
		{
			return IsPermissionGranted(oCredential, AuthorizationPermissionType.Modify);
		}

		public bool CanAdminRecords(ICredential oCredential)
		{
			return IsPermissionGranted(oCredential, AuthorizationPermissionType.Manage);
		}

		public VocabularyPermissions GetVocabularyPermissions(ICredential oCredential)
		{
			VocabularyPermissions oVocabularyPermissions;
			oVocabularyPermissions.bCanModifyRecords = CanModifyRecords(oCredential);
			// The view flag takes the Manage result from CanAdminRecords rather than a separate
			// view check.
			oVocabularyPermissions.bCanViewData = CanAdminRecords(oCredential);
			return oVocabularyPermissions;
		}

	}
}
