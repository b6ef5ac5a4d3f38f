using System;

namespace PrireNor.Defs
{
	/// <summary>
	/// Represents the Authentication inforamation for a user
	/// </summary>
	[Serializable]
	public class CAuthenticationInfo
	{
		public override bool Equals(object obj)
		{
			// Also handles null, since "is" is false for null, so Equals(null) returns false.
			if (!(obj is CAuthenticationInfo))
			{
				return false;
			}
			CAuthenticationInfo oAuthenticationInfo = (CAuthenticationInfo)obj;

			// Every field below is compared except UserPendingRequest. String comparisons use the
			// static String.Equals, so a null field on either side compares without throwing.
			if (this.iIdUser.Equals(oAuthenticationInfo.IdUser) &&
				String.Equals(this.sPassword, oAuthenticationInfo.Password) &&
				String.Equals(this.sSecretQuestion, oAuthenticationInfo.SecretQuestion) &&
				String.Equals(this.sSecretAnswer, oAuthenticationInfo.SecretAnswer) &&
				this.bLocked.Equals(oAuthenticationInfo.Locked) &&
				this.bExpired.Equals(oAuthenticationInfo.Expired) &&
				this.dtLastLogonDate.Equals(oAuthenticationInfo.LastLogonDate) &&
				this.dtLastChangePassword.Equals(oAuthenticationInfo.LastChangePassword) &&
				this.iFailedLoginAttempts.Equals(oAuthenticationInfo.FailedLoginAttempts))
			{
				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			// Uses the reference-based hash, so two instances that Equals calls equal can get
			// different hash codes; hash-based collections will not treat them as the same key.
			return base.GetHashCode();
		}

		#region Atributtes

		private int iIdUser;
		/// <summary>
		/// User Id
		/// </summary>
		public int IdUser
		{
			get 
			{
				return iIdUser;
			}
			set
			{
				iIdUser = value;
			}
		}
	
		/// <summary>
		/// Starts as an empty string; Equals also accepts null assigned through the setter.
		/// </summary>
		private string sPassword = String.Empty;
		/// <summary>
		/// User Password
		/// </summary>
		public string Password
		{
			get 
			{
				return sPassword;
			}
			set
			{
				sPassword = value;
			}
		}

		private string sSecretQuestion = String.Empty;
		/// <summary>
		/// Password Recovery Secret Question
		/// </summary>
		public string SecretQuestion
		{
			get 
			{
				return sSecretQuestion;
			}
			set
			{
				sSecretQuestion = value;
			}
		}

		private string sSecretAnswer = String.Empty;
		/// <summary>
		/// Password Recovery Secret Answer
		/// </summary>
		public string SecretAnswer
		{
			get 
			{
				return sSecretAnswer;
			}
			set
			{
				sSecretAnswer = value;
			}
		}

		private bool bLocked;
		/// <summary>
		/// Flag indicating if the user account is Locked or not
		/// </summary>
		public bool Locked
		{
			get 
			{
				return bLocked;
			}
			set
			{
				bLocked = value;
			}
		}

		private bool bExpired;
		/// <summary>
		/// Flag indicating if the user account is Expired or not
		/// </summary>
		public bool Expired
		{
			get 
			{
				return bExpired;
			}
			set
			{
				bExpired = value;
			}
		}

		private DateTime dtLastLogonDate;
		/// <summary>
		/// User last logon date
		/// </summary>
		public DateTime LastLogonDate
		{
			get 
			{
				return dtLastLogonDate;
			}
			set
			{
				dtLastLogonDate = value;
			}
		}

		private DateTime dtLastChangePassword;
		/// <summary>
		/// User last change password date
		/// </summary>
		public DateTime LastChangePassword
		{
			get 
			{
				return dtLastChangePassword;
			}
			set
			{
				dtLastChangePassword = value;
			}
		}

		private int iFailedLoginAttempts;
		/// <summary>
		/// User failed login attempts number
		/// </summary>
		public int FailedLoginAttempts
		{
			get 
			{
				return iFailedLoginAttempts;
			}
			set
			{
				iFailedLoginAttempts = value;
			}
		}

		/// <summary>
		/// Representa the les user pending request
		/// </summary>
		[Serializable]
		public class CUserPendingRequest {

			/// <summary>
			/// Nested record is independent of the outer IdUser; nothing here keeps the two ids in
			/// step.
			/// </summary>
			private int iIdUser;
			/// <summary>
			/// The id user
			/// </summary>
			public int IdUser
			{
				get
				{
					return iIdUser;
				}
				set
				{
					iIdUser = value;
				}
			}

			private DateTime dtRequestDate;
			/// <summary>
			/// The request date
			/// </summary>
			public DateTime RequestDate
			{
				get
				{
					return dtRequestDate;
				}
				set
				{
					dtRequestDate = value;
				}
			}

			private string sObservation;
			/// <summary>
			/// Request observation
			/// </summary>
			public string Observation
			{
				get
				{
					return sObservation;
				}
				set
				{
					sObservation = value;
				}
			}

			/// <summary>
			/// Default Constructor
			/// </summary>
			public CUserPendingRequest(){
			}
		}

		/// <summary>
		/// Null until assigned, and not part of Equals, so two records differing only here compare
		/// equal.
		/// </summary>
		private CUserPendingRequest oUserPendingRequest;
		/// <summary>
		/// User Pending Request
		/// </summary>
		public CUserPendingRequest UserPendingRequest
		{
			get 
			{
				return oUserPendingRequest;
			}
			set
			{
				oUserPendingRequest = value;
			}
		}
		/// <summary>
		/// Flag indicating if the user is the defalt administrator user
		/// </summary>
		public bool IsDefaultAdminUser
		{
			get 
			{
				// Derived only from the id: the user with id 1 counts as the default
				// administrator, and there is no separate flag to set.
				return iIdUser == 1;
			}
		}

		#endregion
	}
}
