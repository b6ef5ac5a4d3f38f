using System;
using System.Collections.Generic;
using System.Xml;

using Prirenor.BusinessEntities.Systems;
using PrireNor.WFES.ExceptionManagement.Interfaces;
using PrireNor.Defs;

namespace PrireNor.WFES.Interfaces
{
	/// <summary>
	/// Generic class that represents an Interface Instance.
	///  Maps the IntegrationInstances table in the database
	/// </summary>
	public class CInterfaceInstance
	{
		#region Fields

		private int		iId;
		private string	sName;
		private string	sDisplayName;
		private int		iInterfaceId;
		private CInterface _interface;
		private string	sOutputXsdName;
		private XmlDocument	 outputXsd;
		private string	sOutputXslName;
		private XmlDocument outputXsl;
		private string	sInputXslName;
		private XmlDocument inputXsl;
		private string	sOutputXPath;
		private string	sInputXPath;
		private bool	bSaveResponse;
		private XmlDocument errorSchema;
		private string sErrorName;
		private string	sErrorXPath;
        /// <summary>
        /// Id a handlerule to manage errors in the call of this interface.
        /// </summary>
	    private Guid? iRuleToManageErrorGuid;
		private XmlDocument responseSchema;
		private string	 sErrorXPathToCheck;

		private EErrorXPathOperator errorXPathOperator;

		private string		sErrorValueToCheck;

		private CInterfaceInstanceParam[] interfaceParams;

		private EInterfaceAction		  action;

		private int						idTransition;
		private int						idTask;

        /// <summary>
        /// INTERFACE DPR
        /// </summary>
	    private string m_RESTserviceURL;

        /// <summary>
        /// INTERFACE DPR
        /// </summary>
	    private string m_RESTMethod;


	    private Guid m_interfaceGuid;

	    private string endpointurl;

        #endregion


        #region Properties

	    public int	Id
	    {
	        set { iId = value; }
	        get { return iId; }    
	    }

	    public Guid InterfaceGuid
	    {
	        get { return m_interfaceGuid; }
	        set { m_interfaceGuid = value; }
	    }

		public string Name
		{
			get{ return sName; }
			set {	sName = value; }
		}
		
		public string DisplayName
		{
			get{ return sDisplayName; }
			set {	sDisplayName = value; }
		}
		
		public int InterfaceId
		{
			get{ return iInterfaceId; }
			set {	iInterfaceId = value; }
		}
		
		public CInterface Interface
		{
			get{ return _interface; }
			set {	_interface = value; }
		}
		
		public string OutputXsdName
		{
			get{ return sOutputXsdName; }
			set {	sOutputXsdName = value; }
		}
		
		public XmlDocument OutputXsd
		{
			get{ return outputXsd; }
			set {	outputXsd = value; }
		}
		
		public string OutputXslName
		{
			get{ return sOutputXslName; }
			set {	sOutputXslName = value; }
		}
		
		public XmlDocument OutputXsl
		{
			get{ return outputXsl; }
			set {	outputXsl = value; }
		}
		
		public string InputXslName
		{
			get{ return sInputXslName; }
			set {	sInputXslName = value; }
		}
		
		public XmlDocument InputXsl
		{
			get{ return inputXsl; }
			set {	inputXsl = value; }
		}
		
		public string OutputXPath
		{
			get{ return sOutputXPath; }
			set {	sOutputXPath = value; }
		}
		
		public string InputXPath
		{
			get{ return sInputXPath; }
			set {	sInputXPath = value; }
		}
		
		public bool SaveResponse
		{
			get{ return bSaveResponse; }
			set {	bSaveResponse = value; }
		}
		
		public XmlDocument ErrorSchema
		{
			get{ return errorSchema; }
			set {	errorSchema = value; }
		}
		
		public string ErrorName
		{
			get{ return sErrorName; }
			set {	sErrorName = value; }
		}
		
		public string ErrorXPath
		{
			get{ return sErrorXPath; }
			set {	sErrorXPath = value; }
		}

	    /// <summary>
	    /// Null means no error-handling rule is linked.
	    /// </summary>
	    public Guid? RuleToManageErrorGuid
	    {
	        get { return iRuleToManageErrorGuid; }
	        set { iRuleToManageErrorGuid = value; }
	    }


		public XmlDocument ResponseSchema
		{
			get{ return responseSchema; }
			set {	responseSchema = value; }
		}
		
		public string ErrorXPathToCheck
		{
			get{ return sErrorXPathToCheck; }
			set {	sErrorXPathToCheck = value; }
		}
		
		/// <summary>
		/// May be null. The param helpers treat null as no parameters.
		/// </summary>
		public CInterfaceInstanceParam[] InterfaceParams
		{
			get{ return interfaceParams; }
			set {	interfaceParams = value; }
		}
		
		public EErrorXPathOperator ErrorXPathOperator
		{
			get{ return errorXPathOperator; }
			set {	errorXPathOperator = value; }
		}
		
		public string ErrorValueToCheck
		{
			get{ return sErrorValueToCheck; }
			set {	sErrorValueToCheck = value; }
		}
		
		public EInterfaceAction OnErrorAction
		{
			get{ return action; }
			set {	action = value; }
		}
		
		public int TransitionId
		{
			get{ return idTransition; }
			set {	idTransition = value; }
		}
		
		public int TaskId
		{
			get{ return idTask; }
			set {	idTask = value; }
		}

        /// <summary>
        /// &lt;prirenor_internal&gt;
        /// Gets or Sets FormId (Id of the Form if the interface is a DPR)
        /// </summary>
		public Guid FormId { get; set; }

        /// <summary>
        /// &lt;prirenor_internal&gt;
        /// Gets or Sets RESTServiceURL (if the interface is REST)
        /// </summary>
	    public string RESTServiceURL
	    {
	        get { return m_RESTserviceURL; }
	        set { m_RESTserviceURL = value; }
	    }

        /// <summary>
        /// &lt;prirenor_internal&gt;
        /// Gets or Sets RESTMethod (if the interface is REST)
        /// </summary>
        public string RESTMethod
        {
            get { return m_RESTMethod; }
            set { m_RESTMethod = value; }
        }
        public String EndPointUrl 
        {   get { return this.endpointurl; }
            set { this.endpointurl = value; }
        }

        public String ProxyAssembly
        {set; get; }
        #endregion

        
		public CInterfaceInstance()
		{
		}


        #region Params helpers

        /// <summary>
        /// This is the list of parameters that are provided by Prirenor.
        /// </summary>
        public List<CInterfaceInstanceParam> getInputParams()
        {
            return this.getSpecifiedParams(EInterfaceParamDirection.Input, false);
        }
        
        /// <summary>
        /// This is the list of parameters that the interface returns. If there are not errors, Prirenor will use the values provided in
        /// </summary>
        /// <returns></returns>
        public List<CInterfaceInstanceParam> getOutputParams()
        {
            return this.getSpecifiedParams(EInterfaceParamDirection.Output, false);
        }
        
        /// <summary>
        /// Header lists hold only header-direction params, never body params.
        /// </summary>
        public List<CInterfaceInstanceParam> getInputHeader()
        {
            return this.getSpecifiedParams(EInterfaceParamDirection.InputHeader, false);
        }

        public List<CInterfaceInstanceParam> getOutputHeader()
        {
            return this.getSpecifiedParams(EInterfaceParamDirection.OutputHeader, false);
        }
        /// <summary>
        /// This is the list of parameters that are provided by Prirenor.
        /// In addition to the getInputParams method, this method includes the input header
        /// </summary>
        /// <returns></returns>
        public List<CInterfaceInstanceParam> getInputParamsAndInputHeader()
        {
            return this.getSpecifiedParams(EInterfaceParamDirection.Input, true);
        }

        /// <summary>
        /// This is the list of parameters that the interface returns. If there are not errors, Prirenor will use the values provided.
        /// In addition to the getOutputParams method, this method includes the output header
        /// </summary>
        /// <returns></returns>
        public List<CInterfaceInstanceParam> getOutputParamsAndOutputHeader()
        {
            return this.getSpecifiedParams(EInterfaceParamDirection.Output, true);
        }

        public List<CInterfaceInstanceParam> getQueryParams()
        {
            return this.getSpecifiedParams(EInterfaceParamDirection.QueryParam, false);
        }

        public List<CInterfaceInstanceParam> getInOutParams()
        {
            return this.getSpecifiedParams(EInterfaceParamDirection.Both, false);
        }


        /// <summary>
        /// Helper method to getInputParams, getOutputParams, and so on...
        /// </summary>
        /// <returns></returns>
        private List<CInterfaceInstanceParam> getSpecifiedParams(EInterfaceParamDirection paramDirection, bool getHeader)
        {
            // Always returns a new list, which is empty when InterfaceParams is null. The order
            // follows the array.
            List<CInterfaceInstanceParam> endParams = new List<CInterfaceInstanceParam>();

            if (this.interfaceParams != null)
            {
                foreach (CInterfaceInstanceParam instParam in this.interfaceParams)
                {
                    // With getHeader set, In also collects InHeader and Out also collects
                    // OutHeader. InOut and Query never join either. Example: for params [In,
                    // InHeader, Out], the In request gives [In, InHeader] with headers and [In]
                    // without.
                    if (instParam.Direction == paramDirection || (getHeader &&
                        ( (instParam.Direction == EInterfaceParamDirection.InputHeader && paramDirection == EInterfaceParamDirection.Input) ||
                        (instParam.Direction == EInterfaceParamDirection.OutputHeader && paramDirection == EInterfaceParamDirection.Output)
                        )))
                    {
                        endParams.Add(instParam);
                    }
                    
                }
            }

            return endParams;
        }
        #endregion
    }

}
