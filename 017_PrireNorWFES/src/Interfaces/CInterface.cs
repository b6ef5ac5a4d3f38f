using System;
using Prirenor.BusinessEntities.Systems;
using PrireNor.WFES.ExceptionManagement.Interfaces;
using PrireNor.Defs;
using Prirenor.UtilCommon;
using PrireNor.Defs.BAEnvironment;

namespace PrireNor.WFES.Interfaces
{
	/// <summary>
	/// Represents a CInterface in the database 
	/// Interfaces have a shared part and an environment specific part.
	/// The AllEnvsIntParamValues property lets the users to manage only 
	/// the environment specific part. At the same time, the Id, Name, DisplayName
	/// and all other values (shared part) are always taken for the CURRENT environment, no matter which environment was set 
	/// as CurrEnv from the CEnvInterfaceParameters object.
	/// </summary>
	public class CInterface
	{
		#region Fields

		/// <summary>
		/// -1 marks an interface that has no stored id yet. CEnvInterfaceParameters treats any id
		/// below 1 as a new interface.
		/// </summary>
		private int m_iId = -1;
		private string		m_sName;
		private string		m_sDisplayName;
		private string		m_sDescription;
		private Guid	    _guidSystem;
		private EInterfaceType m_eInterfaceType;
		private bool		m_bXmlAsString;
		private int         m_propperObj;
        private bool         forceMultipleUpdate;
        private int          m_dplyInterface;
		private WebServiceType m_wstype;
		private string m_contentType;

		private string m_url;
        private string m_method;
        private string m_username;
        private string m_password;
        private string m_domain;

		private bool m_bIsUpdate;

		/// <summary>
		/// Defaults to true. While it is true, the Id setter leaves AllEnvsIntParamValues alone, so
		/// that object may stay null.
		/// </summary>
		private bool m_bLoadOnlyCurrEnvParams = true;
		#endregion

		#region Properties
		// Shared properties
		public int Id
		{
			get
			{
				return this.m_iId;
			}
			// When all environments are loaded, the id is copied into the aggregator as well, so
			// an id assigned later (for example after an insert) reaches the per-environment
			// values.
			set
			{
				this.m_iId = value;
				// Also update the AllEnvsIntsParamValues if stored
				if (!this.m_bLoadOnlyCurrEnvParams && this.AllEnvsIntParamValues != null)
					this.AllEnvsIntParamValues.IdInterface = value;
                    
			}
		}
				
		public string Name
		{
			get{ return this.m_sName; }
			set {	this.m_sName = value; }
		}
		
		public string DisplayName
		{
			get{ return this.m_sDisplayName; }
			set {	this.m_sDisplayName = value; }
		}
		
		public string Description
		{
			get{ return this.m_sDescription; }
			set {	this.m_sDescription = value; }
		}
		
		public Guid GuidSystem
		{
			get{ return this._guidSystem; }
			set {	this._guidSystem = value; }
		}
		/// <summary>
		/// &lt;prirenor_internal&gt;
		/// </summary>
        public int DplyInterface
        {
            get { return this.m_dplyInterface; }
            set { this.m_dplyInterface = value; }
        }
        
		public EInterfaceType InterfaceType
		{
			get{ return this.m_eInterfaceType; }
			set {	this.m_eInterfaceType = value; }
		}
		
		public bool ManageXmlAsString
		{
			get{ return this.m_bXmlAsString; }
			set {	this.m_bXmlAsString = value; }
		}
		
		public bool IsUpdate
		{
			get{ return this.m_bIsUpdate; }
			set {	this.m_bIsUpdate = value; }
		}

		public int PropperObject
		{
			get { return this.m_propperObj; }
			set{ this.m_propperObj = value; }
		}

        /// <summary>
        /// Becomes true only when AllEnvsIntParamValues is assigned, and nothing here resets it.
        /// RefreshValues leaves it set.
        /// </summary>
        public bool ForceUpdate
        {
            get { return this.forceMultipleUpdate; }
        }


        // Mixed properties

		/// <summary>
		/// Provide the interface values taking into account the current environment
		/// </summary>
		public CEnvInterfaceParameterValues CurrEnvIntParamValues
		{
			get{ return this.m_oCurrEnvIntParamValues; }
		}

		/// <summary>
		/// Provide a parameter to manage multiple enviroment specific parameter values
		/// </summary>
		public CEnvInterfaceParameters AllEnvsIntParamValues
		{
			// This lets the user to specify the params values and which environment to manage
			get{ return this.m_oIntParams; }
			// Any assignment raises ForceUpdate, even assigning the same object or null.
			set
			{
				this.m_oIntParams = value; 
                this.forceMultipleUpdate = true; // force database operation to be made
			}
		}
        #endregion

		private CEnvInterfaceParameterValues m_oCurrEnvIntParamValues;
		private CEnvInterfaceParameters m_oIntParams;

        /// <summary>
        /// Load default constructor
        /// </summary>
        public CInterface() : this(true)
		{
		}

		/// <summary>
		/// Load default constructor
		/// </summary>
		public CInterface( bool bLoadOnlyCurrEnvParams )
		{
			this.m_bLoadOnlyCurrEnvParams = bLoadOnlyCurrEnvParams;
		}
		/// <summary>
		/// New Entity Constructor
		/// </summary>
		/// <param name="iId"></param>
		/// <param name="sName"></param>
		/// <param name="sDisplayName"></param>
		/// <param name="sDescription"></param>
		/// <param name="guidSystem"></param>
		/// <param name="bXmlAsString"></param>
		/// <param name="iPropObj"></param>
		/// <param name="eInterfaceType"></param>
		public CInterface( int iId , string sName , string sDisplayName , string sDescription , Guid guidSystem , bool bXmlAsString, int iPropObj, EInterfaceType eInterfaceType)
			: this( iId , sName , sDisplayName , sDescription , guidSystem , bXmlAsString, iPropObj, eInterfaceType, false )
		{
        }

        /// <summary>
        /// New Entity Constructor
        /// </summary>
        /// <param name="iId"></param>
		/// <param name="sName"></param>
		/// <param name="sDisplayName"></param>
		/// <param name="sDescription"></param>
		/// <param name="guidSystem"></param>
		/// <param name="bXmlAsString"></param>
		/// <param name="iPropObj"></param>
		/// <param name="eInterfaceType"></param>
		/// <param name="bLoadOnlyCurrEnvParams"></param>
		public CInterface( int iId , string sName , string sDisplayName , string sDescription , Guid guidSystem , bool bXmlAsString, int iPropObj, EInterfaceType eInterfaceType, bool bLoadOnlyCurrEnvParams )
		{
            this.m_iId = iId;
            this.m_sName = sName;
            this.m_sDisplayName = sDisplayName;
            this.m_sDescription = sDescription;
            this._guidSystem = guidSystem;
            this.m_bXmlAsString = bXmlAsString;
            this.m_propperObj = iPropObj;
            this.m_eInterfaceType = eInterfaceType;
            this.m_propperObj = iPropObj;
            this.m_bLoadOnlyCurrEnvParams = bLoadOnlyCurrEnvParams;
		}
		
		/// <summary>
		/// Only this constructor sets DplyInterface, WebServiceType and ContentType. The shorter
		/// ones leave them at their defaults (0, the enum's zero value, and null).
		/// </summary>
		public CInterface( int iId , string sName , string sDisplayName , string sDescription , Guid guidSystem , bool bXmlAsString, int iPropObj, EInterfaceType eInterfaceType, bool bLoadOnlyCurrEnvParams, int dplyInterface, WebServiceType wstype, string ContentType )
		{
			this.m_iId = iId;
			this.m_sName = sName;
			this.m_sDisplayName = sDisplayName;
			this.m_sDescription = sDescription;
			this._guidSystem = guidSystem;
			this.m_bXmlAsString = bXmlAsString;
			this.m_propperObj = iPropObj;
			this.m_eInterfaceType = eInterfaceType;
			this.m_propperObj = iPropObj;
			this.m_bLoadOnlyCurrEnvParams = bLoadOnlyCurrEnvParams;
			this.m_dplyInterface = dplyInterface;
			this.m_wstype = wstype;
			this.m_contentType = ContentType;
		}

		
        /// <summary>
        /// Clean the loaded values to take the current one
        /// </summary>
		public void RefreshValues()
		{
			// Drops only the all-environment parameters. The shared fields and ForceUpdate keep
			// their values.
			this.m_oIntParams = null;
		}

        #region DPR Properties
        /// <summary>
        /// The WS getters turn null into String.Empty, so callers get "" for a value that was never
        /// set.
        /// </summary>
        public string WSUrl
        {
            get
            {
                if (!String.IsNullOrEmpty(m_url))
                {
                    return m_url;

                }
                return String.Empty;
            }
            set
            {
                this.m_url = value;
            }
        }
        public string WSMethod
        {
            get
            {
                if (!String.IsNullOrEmpty(m_method))
                {
                    return m_method;

                }
                return String.Empty;
            }
            set
            {
                this.m_method = value;
            }
        }
        public string WSUserName
        {
            get
            {
                if (!String.IsNullOrEmpty(m_username))
                {
                    return m_username;

                }
                return String.Empty;
            }
            set
            {
                this.m_username = value;
            }
        }
        public string WSPassword
        {
            get
            {
                if (!String.IsNullOrEmpty(m_password))
                {
                    return m_password;

                }
                return String.Empty;
            }
            set
            {
                this.m_password = value;
            }
        }
        public string WSDomain
        {
            get
            {
                if (!String.IsNullOrEmpty(m_domain))
                {
                    return m_domain;

                }
                return String.Empty;
            }
            set
            {
                this.m_domain = value;
            }
        }
        /// <summary>
        /// Timeout and Threshold are held as raw text. Nothing here parses or checks them.
        /// </summary>
        public string Timeout { get; set; }
        public string Threshold { get; set; }
        public WebServiceType WebServiceType { get { return this.m_wstype; } set { this.m_wstype = value; } }


        public string ContentType { get { return this.m_contentType; } set { this.m_contentType = value; } }


        #endregion
    }
}
