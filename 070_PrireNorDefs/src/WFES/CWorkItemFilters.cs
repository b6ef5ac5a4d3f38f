using System;
using System.Xml.Serialization;
namespace PrireNor.Defs.WFES
{
	/// <summary>
	/// This class holds the filters 
	/// used to recover workItems.
	/// </summary>
	public class CWorkItemFilters
	{
		#region [Properties]

		/// <summary>
		/// These hold the search criteria. The string fields stay null unless set, and the date
		/// fields default to DateTime.MinValue.
		/// </summary>
		protected string sDomain;
		protected string sUserName;
		protected string sIdCase;
		/// <summary>
		/// Only settable through the property. The parameter constructor does not take an activity
		/// id.
		/// </summary>
		protected string _idActivity;
		protected string sRadNumber;
		protected string sApplicationName;
		protected string sCategoryName;
		protected string sProcessName;
		/// <summary>
		/// Only settable through the property. The parameter constructor leaves it null until the
		/// getter fills in "1".
		/// </summary>
		protected string sSubprocLevel;
		protected DateTime dtCreationFrom;
		protected DateTime dtCreationTo;
		protected DateTime dtExpirationFrom;
		protected DateTime dtExpirationTo;
		protected bool bIsSOA;
		
		/// <summary>
		/// Gets or set a Domain
		/// </summary>
		public string Domain
		{
			get{return this.sDomain;}
			set{this.sDomain = value;}
		}
		
		/// <summary>
		/// Gets or set a UserName
		/// </summary>
		public string UserName
		{
			get{return this.sUserName;}
			set{this.sUserName = value;}
		}

		/// <summary>
		/// Gets or set a IdCase
		/// </summary>
		public string IdCase
		{
			get{return this.sIdCase;}
			set{this.sIdCase = value;}
		}

		/// <summary>
		/// Gets or set a  IdActivity
		/// </summary>
		public string IdActivity
		{
			get{return this._idActivity;}
			set{this._idActivity = value;}
		}

		/// <summary>
		/// Gets or set a RadNumber
		/// </summary>
		public string RadNumber
		{
			get{return this.sRadNumber;}
			set{this.sRadNumber = value;}
		}

		/// <summary>
		/// Gets or set a ApplicationName
		/// </summary>
		public string ApplicationName
		{
			get{return this.sApplicationName;}
			set{this.sApplicationName = value;}
		}

		/// <summary>
		/// Gets or set a CategoryName
		/// </summary>
		public string CategoryName
		{
			get{return this.sCategoryName;}
			set{this.sCategoryName = value;}
		}

		/// <summary>
		/// Gets or set a ProcessName
		/// </summary>
		public string ProcessName
		{
			get{return this.sProcessName;}
			set{this.sProcessName = value;}
		}

		/// <summary>
		/// Gets or set a SubprocessLevel
		/// </summary>
		public string SubprocessLevel
		{
			get
			{
				// A null or empty level is replaced by "1" and stored on read. After any read the
				// field is never empty, and an explicit "" reads back as "1".
				if(this.sSubprocLevel == null || this.sSubprocLevel == string.Empty)
					this.sSubprocLevel = "1";

				return this.sSubprocLevel;
			}
			set{this.sSubprocLevel = value;}
		}

		/// <summary>
		/// Gets or set a CreationFrom
		/// </summary>
		public DateTime CreationFrom
		{
			get{return this.dtCreationFrom;}
			// DateTime.MinValue here means no value was set. Whether that counts as no lower bound
			// is decided by the code that uses the filters.
			set{this.dtCreationFrom = value;}
		}
		
		/// <summary>
		/// Gets or set a CreationTo
		/// </summary>
		public DateTime CreationTo
		{
			get{return this.dtCreationTo;}
			// No check keeps CreationTo on or after CreationFrom.
			set{this.dtCreationTo = value;}
		}
		
		/// <summary>
		/// Gets or set a ExpirationFrom
		/// </summary>
		public DateTime ExpirationFrom
		{
			get{return this.dtExpirationFrom;}
			set{this.dtExpirationFrom = value;}
		}
		
		/// <summary>
		/// Gets or set a ExpirationTo
		/// </summary>
		public DateTime ExpirationTo
		{
			get{return this.dtExpirationTo;}
			// No check keeps ExpirationTo on or after ExpirationFrom.
			set{this.dtExpirationTo = value;}
		}

		/// <summary>
		/// Gets or set a IsSOA
		/// </summary>
		public bool IsSOA
		{
			get {return this.bIsSOA;}
			set {this.bIsSOA = value;}
		}

		#endregion

		/// <summary>
		/// Public Constructor
		/// </summary>
		public CWorkItemFilters(){}

		/// <summary>
		/// Param constructor
		/// </summary>
		public CWorkItemFilters(string sDomain, string sUserName, string sIdCase, string sRadNumber, string sApplicationName, string sCategoryName, string sProcessName, DateTime dtCreationFrom, DateTime dtCreationTo, DateTime dtExpirationFrom, DateTime dtExpirationTo, bool bIsSoa)
		{
			// All values are stored as given. IdActivity and SubprocessLevel are not set here.
			this.sDomain = sDomain;
			this.sUserName = sUserName;
			this.sIdCase = sIdCase;
			this.sRadNumber = sRadNumber;
			this.sApplicationName = sApplicationName;
			this.sCategoryName = sCategoryName;
			this.sProcessName = sProcessName;
			this.dtCreationFrom = dtCreationFrom;
			this.dtCreationTo = dtCreationTo;
			this.dtExpirationFrom = dtExpirationFrom;
			this.dtExpirationTo = dtExpirationTo;
			// The parameter is spelled bIsSoa but is stored in bIsSOA.
			this.bIsSOA = bIsSoa;
		}	
	}
}
