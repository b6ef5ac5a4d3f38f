using System;
using System.Collections;
using System.Globalization;

namespace PrireNor.Defs
{
	/// <summary>
	/// Authentication interface that identifies an authenticated session
	/// </summary>
	public interface ICredential
	{
		#region Authentication methods
		/// <summary>
		/// Verifies if the user belongs to a specific role
		/// <para> Verifica si el usuario pertenece a el rol dado </para>
		/// </summary>
		/// <param name="sRoleName"> The role name that checks</param>
		/// <returns>True if the user belongs to the role otherwise returns False</returns>		
		bool IsInRole(string sRoleName);

        /// <summary>
        /// Determines whether a user is in a role
        /// </summary>
        /// <param name="iRoleId">the role id</param>
        /// <returns>true if a user is in the role, false otherwise</returns>
        bool IsInRole(int iRoleId);


        /// <summary>
        /// Determines if a user is under the given role guid
        /// </summary>
        /// <param name="roleGuid">Role Guid to search</param>
        /// <returns>True if the user is in a the requested role, false otherwise</returns>
        bool IsInRole(Guid roleGuid);


        /// <summary>
        /// Determines whether a user is in a skill
        /// </summary>
        /// <param name="sSkillName">skill name</param>
        /// <returns>true if user is in the skill, false otherwise</returns>
        bool IsInSkill(string sSkillName);

        /// <summary>
        /// Determines whether a user is in a skill
        /// </summary>
        /// <param name="iSkillId">skill id</param>
        /// <returns>true if user is in the skill, false otherwise</returns>
        bool IsInSkill(int iSkillId);

		/// <summary>
		/// Verifies if the user belongs to a specific position
		/// <para> Verifica si el usuario pertenece a la posición dada </para>
		/// </summary>
		/// <param name="sPositionName"> The position name that checks</param>
		/// <returns>True if the user belongs to the position otherwise returns False</returns>		
		bool IsInPosition(string sPositionName);

        /// <summary>
        /// Determines whether a user is in a position
        /// </summary>
        /// <param name="iPositionId">Org position id</param>
        /// <returns>true if user is in the position, false otherwise</returns>
        bool IsInPosition(int iPositionId);
		#endregion

		/// <summary>
		/// The user login name
		/// </summary>
		string UserName
		{ 
			// Login name used to identify the user; FullName holds the display form.
			get;
		}

		/// <summary>
		/// Gets the user full name
		/// </summary>
		string FullName
		{ 
			// Display name only; do not use it as a key, since it need not be unique.
			get; 
		}		

		/// <summary>
		/// The user id
		/// </summary>
		int UserId
		{
			// Numeric user id. Per-user calls such as GetWPQueries and GetWPFolders take this
			// value.
			get; 
		}

		/// <summary>
		/// Gets the windows Domain
		/// </summary>
		string Domain
		{ 
			// Windows domain that goes with UserName for domain logins.
			get; 
		}

		/// <summary>
		/// Gets the user guid
		/// </summary>		
		System.Guid GuidUser
		{ 
			// Stable guid for the user, kept separate from the numeric UserId.
			get; 
		}

		/// <summary>
		/// Holds the user's custom properties as untyped Hashtable entries, so values must be cast
		/// on read.
		/// </summary>
		Hashtable UserProperties
		{ 
			get; 
		}

		/// <summary>
		/// Returns the culture that corresponds to the user Language
		/// </summary>
		CultureInfo CurrentUiCulture
		{
			// Culture used to format text for this user.
			get;
		}

		/// <summary>
		/// Get the user's time zone
		/// </summary>
		string TimeZone
		{
			// Time zone held as a string identifier instead of a TimeZoneInfo.
			get;
		}

		/// <summary>
		/// Get the user Language Id
		/// </summary>
		int? LanguageId
		{
			// Nullable, because a user may have no language set. Callers must handle null.
			get;
		}
    
        /// <summary>
        /// This is the only settable member of the credential, so it can change after login.
        /// </summary>
        bool canViewReportsAdhoc
        {
            get;
            set;
        }
	}
}
