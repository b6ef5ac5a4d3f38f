using System;

namespace PrireNor.Defs.WFES
{
	/// <summary>
	/// A wrapper class for filtering parameter on the GetListProcess method.
	/// </summary>
	public class CProcessFilters:CWorkItemFilters
	{
		/// <summary> Filter by Process State. </summary>
		protected EProcessStatus processStatus;
		
		/// <summary>Filter cases by adhoc processes</summary>
		protected System.Nullable<System.Guid> adhocProcessId;

		/// <summary> Filter by Process State </summary>
		public EProcessStatus ProcessStatus
        {
            // Has no default beyond the enum's zero value, so unset filters carry that value.
            get {return processStatus;}
            set { processStatus = value; } 
        }

		/// <summary> Filter by Adhoc Process </summary>
		public Guid? AdhocProcessId
        {
            // Null means no adhoc filter value. The two constructors never set it.
            get {return adhocProcessId;}
            set { adhocProcessId = value; } 
        }


		/// <summary> Class contructor. </summary>
		public CProcessFilters(){}

		/// <summary> 
		/// The class constructor with parameters.
		/// </summary>
		/// <param name="sDomain"> filter by the user' domain. </param>
		/// <param name="sUserName"> filter by user name. </param>
		/// <param name="sIdCase"> filter by case's internal identifier number. </param>
		/// <param name="sRadNumber"> filter by Rad Number. </param>
		/// <param name="sApplicationName"> filter by application name. </param>
		/// <param name="sCategoryName"> filter by category name. </param>
		/// <param name="dtCreationFrom"> filter by creation start date. </param>
		/// <param name="dtCreationTo"> filter by creation end date. </param>
		/// <param name="dtExpirationFrom"> filter by expiration start date. </param>
		/// <param name="dtExpirationTo"> filter by expiration end date. </param>
		public CProcessFilters(string sDomain, string sUserName, string sIdCase, string sRadNumber, string sApplicationName, string sCategoryName, string sProcessName, DateTime dtCreationFrom, DateTime dtCreationTo, DateTime dtExpirationFrom, DateTime dtExpirationTo, EProcessStatus processStatus):
		base(sDomain, sUserName, sIdCase, sRadNumber, sApplicationName, sCategoryName, sProcessName, dtCreationFrom, dtCreationTo, dtExpirationFrom, dtExpirationTo, false)
		{
			// The base receives a fixed false as its last argument. Only processStatus is stored
			// here.
			this.processStatus = processStatus;
		}
	}
}
