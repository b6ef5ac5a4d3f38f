using System;
namespace PrireNor.Organization
{
	/// <summary>
	/// Value object for a skill. GuidSkill is the only mutable member and stays Guid.Empty with the
	/// three-argument constructor.
	/// </summary>
	[Serializable]
	public class CSkill: IDisposable
	{
		/*********************************************************************
		* CSkill Attributes
		*********************************************************************/
		///Identifier skill
		private int iId;
		/// <summary>
		/// Get the identifier
		/// </summary>
		public int Id
		{
			get
			{
				return iId;
			}
		}

		/// Skill name
		private string sName; 
		/// <summary>
		/// Get the name
		/// </summary>
		public string Name
		{
			get
			{
				return sName;
			}
		}

		/// Display Name
		private string sDisplayName; 
		/// <summary>
		/// Get the display name
		/// </summary>
		public string DisplayName
		{
			get
			{
				return sDisplayName;
			}
		}
        /// Skill guid
        private Guid guidSkill;
        /// <summary>
        /// Get or set the skill guid
        /// </summary>
        public Guid GuidSkill
        {
            get
            {
                return guidSkill;
            }
            // The public setter lets callers assign or replace the guid after construction.
            set
            {
                guidSkill = value;
            }
        }

		/// To control the Dispose
		private bool disposed	= false;
		
		/*********************************************************************
		* CSkill Methods
		*********************************************************************/
		/// <summary>
		/// CSkill Constructor
		/// </summary>
		/// <param name="iId">Id</param>
		/// <param name="sName">Name</param>
		/// <param name="sDisplayName">displayName</param>
		public CSkill(int iId, string sName, string sDisplayName)
		{
			this.iId = iId;
			this.sName = sName;
			this.sDisplayName = sDisplayName;
		}

		/// <summary>
		/// CSkill Constructor
		/// </summary>
		/// <param name="iId">Id</param>
		/// <param name="sName">Name</param>
		/// <param name="sDisplayName">displayName</param>
		public CSkill(int iId, string sName, string sDisplayName, string guidSkill)
		{
			this.iId = iId;
			this.sName = sName;
			this.sDisplayName = sDisplayName;
            // Parsed through new Guid, which throws on a null or malformed string.
            this.GuidSkill = new Guid(guidSkill);
		}

		/// <summary>
		/// Free the memory
		/// </summary>
		public void Dispose () 
		{
			// Only sets the flag; nothing is released, so calling it again is harmless.
			if(!this.disposed)
			{
				this.disposed = true;

			}		
		}
	}
}
