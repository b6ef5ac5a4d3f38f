/*
 * Describes one interface parameter from the catalogue as read-only data fixed by the constructor:
 * ID, name, default value, the default for the common-to-all-environments flag, whether it is
 * required, and its display order. Constants pair the web-service parameter names with their IDs.
 * The nested CComparer sorts these objects by ID, name or display order. DisplayTextLocalized
 * resolves a localized label and caches it.
 */
using System;
using System.Collections;
using Prirenor.UtilCommon;

namespace PrireNor.WFES.Interfaces
{
	/// <summary>
	/// Summary description for CInterfaceParam.
	/// </summary>
	public class CInterfaceParam
	{
		//Constantes para par‚metros de interfaces WS
		public const string PARAMNAME_WS_URL = "WSUrl";
		public const string PARAMNAME_WS_METHOD = "WSMethod";
		public const string PARAMNAME_WS_USERNAME = "WSUserName";
		public const string PARAMNAME_WS_PASSWORD = "WSPassword";
		public const string PARAMNAME_WS_DOMAIN = "WSDomain";
        public const string PARAMNAME_WS_MAXBUFFERSIZE = "net-bindingmaxbuffersize";
        public const string PARAMNAME_WS_MAXBUFFERPOOLSIZE = "net-bindingmaxbufferpoolsize";
        public const string PARAMNAME_WS_MAXRECEIVEDMESSAGESIZE = "net-bindingmaxreceivedmessagesize";
        public const string PARAMNAME_WS_READERQUOTASMAXSTRINGCONTENTLENGTH = "net-bindingreaderquotasmaxstringcontentlength";
        public const string PARAMNAME_WS_READERQUOTASMAXARRAYLENGTH = "net-bindingreaderquotasmaxarraylength";
        public const string PARAMNAME_WS_READERQUOTASMAXBYTESPERREAD = "net-bindingeeaderquotasmaxbytesperread";
        public const string PARAMNAME_WS_READERQUOTASMAXNAMETABLECHARCOUNT = "net-bindingreaderquotasmaxnametablecharcount";
        
        /// <summary>
        /// Each ID constant goes with the name constant of the same suffix; for example,
        /// PARAMID_WS_URL (1) goes with PARAMNAME_WS_URL.
        /// </summary>
        public const int PARAMID_WS_URL = 1;
		public const int PARAMID_WS_METHOD = 2;
		public const int PARAMID_WS_USERNAME = 3;
		public const int PARAMID_WS_PASSWORD = 4;
		public const int PARAMID_WS_DOMAIN = 5;
        public const int PARAMID_WS_MAXBUFFERSIZE = 9;
        public const int PARAMID_WS_MAXBUFFERPOOLSIZE = 10;
        public const int PARAMID_WS_MAXRECEIVEDMESSAGESIZE = 11;
        public const int PARAMID_WS_READERQUOTASMAXSTRINGCONTENTLENGTH = 12;
        public const int PARAMID_WS_READERQUOTASMAXARRAYLENGTH = 13;
        public const int PARAMID_WS_READERQUOTASMAXBYTESPERREAD = 14;
        public const int PARAMID_WS_READERQUOTASMAXNAMETABLECHARCOUNT = 15;

        #region Common properties

		#region Internal properties

		private int		m_iId;
		private string	m_sParamName;
		private string	m_sDefaultValue;
		private bool	m_bCommonToAllEnvsDefault; // to be used when adding new flags entries
		private bool	m_bIsRequired;
		private int		m_iDisplayOrder;
		private string  m_SDisplayTextLocalized;
		#endregion

		#region Readonly properties

		public int Id
		{
			get{ return m_iId; }
		}
		
		public string ParamName
		{
			get{ return m_sParamName; }
		}
		
		public string DefaultValue
		{
			get{ return m_sDefaultValue; }
		}
		
		/// <summary>
		/// CEnvInterfaceParameters.FillMissingFlags copies this value into each flag it creates for
		/// a parameter that has none.
		/// </summary>
		public bool CommonToAllEnvsDefault
		{
			get{ return m_bCommonToAllEnvsDefault; }
		}
		
		public bool IsRequired
		{
			get{ return m_bIsRequired; }
		}
		
		public int DisplayOrder
		{
			get{ return m_iDisplayOrder; }
		}

		public string DisplayTextLocalized
		{
			get
			{
                // The label is looked up once and kept in the field. For ParamName "WSUrl" the
                // resource key is "CInterfaceParam_PropDisplay_WSUrl" and the second argument is
                // "-WSUrl". A null result leaves the field null, so the lookup runs again on the
                // next read.
                if (m_SDisplayTextLocalized == null)
                {
                	m_SDisplayTextLocalized = CResources.GetResourceString("CInterfaceParam_PropDisplay_" + m_sParamName, "-" + m_sParamName);
                }
			    
			    return m_SDisplayTextLocalized;
			}
		}

		#endregion

		#endregion

		#region Constructors
		
		public CInterfaceParam( int iId , string sParamName , string sDefaultValue ,
			bool bCommonToAllEnvsDefault , bool bIsRequired , int iDisplayOrder )
		{
			m_iId = iId;
			m_sParamName = sParamName;
			m_sDefaultValue = sDefaultValue;
			m_bCommonToAllEnvsDefault = bCommonToAllEnvsDefault;
			m_bIsRequired = bIsRequired;
			m_iDisplayOrder = iDisplayOrder;
		}

		#endregion

		#region Sorting

		public enum ESortField
		{
			Id = 0,
			Name = 1,
			DisplayOrder = 2
		};

		/// <summary>
		/// Provide the methods to sort the dynamic properties
		/// </summary>
		public class CComparer : IComparer
		{
			#region Internal data

			private ESortField m_eSortField;

			#endregion

			#region Constructor

			public CComparer( ESortField eSortField )
			{
				m_eSortField = eSortField;
			}

			#endregion

			#region Interface ct_System.Collections.IComparer

			public int Compare( object x , object y )
			{
				// Null arguments also fail this test, so they raise ArgumentException instead of
				// sorting first.
				if ( !(x is CInterfaceParam) || !(y is CInterfaceParam) )
				{
					throw new ArgumentException( "Not a CInterfaceParam object was specified." );
				}

				switch ( m_eSortField )
				{
					case ESortField.Id :
											// Subtraction gives the sign the comparer contract
											// needs: IDs 3 and 5 give -2, so ID 3 sorts first, and
											// equal IDs give 0.
											return ((CInterfaceParam)x).Id - ((CInterfaceParam)y).Id;
											
					case ESortField.Name :
											// Names are ordered with the invariant culture, so the
											// order does not depend on the thread's current
											// culture.
											return Comparer.DefaultInvariant.Compare( ((CInterfaceParam)x).ParamName ,
																						  ((CInterfaceParam)y).ParamName );
											
					case ESortField.DisplayOrder :
											return ((CInterfaceParam)x).DisplayOrder - ((CInterfaceParam)y).DisplayOrder;
											
					default :
											// Reached only when the field holds a value outside
											// the three named members, such as an integer cast to
											// ESortField.
											throw new ArgumentException( "ESortField unknown." );
				}
			}

			#endregion
		}

		#endregion
	}
}
