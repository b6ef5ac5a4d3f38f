/*
 * Models one application in the business-policy tree: the node holds the application value object,
 * shows an application icon, and its click calls the client script GetElementTree with the "App"
 * marker and the application id. Callers fill in children on demand through the Get methods. These
 * add a vocabulary node, a policies node, one node per policy, or one node per process, and the
 * last two fetch through the page context's business-policy service.
 */
using System.Collections;
using PrireNor.Defs;
using Prirenor.BusinessEntities.Rules.Policies;
using PrireNor.Defs.WFES;
using PrireNor.UI.BusinessPolicies.Tree;
using PrireNor.UI.WFBase;
using PrireNor.UI.WFBiz.WPControls;

namespace PrireNor.UI.BusinessPolicies.Node
{
	/// <summary>
	/// Represent the Application Node
	/// </summary>
	public class CBPApplicationNode : CBPGenericNode
	{
		/// <summary>
		/// Overwritten by GetPoliciesByApp and GetProcessesByApp before they fetch, so later child
		/// nodes use the application passed most recently.
		/// </summary>
		CApplicationVO application;
		
		public CApplicationVO ValueObject
		{
			get {return application;}
			set {application = value;}
		}
		
		public CSite PageContext
		{
			get {return this.oPageContext;}
			set {this.oPageContext = value;}
		}


		/// <summary>
		/// Default Constructor
		/// </summary>
		/// <param name="oPageContext">Current page context</param>
		public CBPApplicationNode(CSite oPageContext,CBPGenericNode parentNode, CApplicationVO application, string sImageBaseDirectory) : base(oPageContext,parentNode,application.DisplayName, sImageBaseDirectory)
		{
			ValueObject = application;
			PageContext = oPageContext;
			this.imagePath = sImageBaseDirectory + "Application.gif";
			// Appended with += so any click script built by the base constructor is kept and runs
			// first.
			this.onClickSentence += "GetElementTree(this, \"App\", \"" + application.Id + "\");";
		}

		public void GetVocabularyAppNode()
		{
			WPTreeNode oVocabularyNode;
			oVocabularyNode = new CBPVocabularyNode(PageContext, this, application.Id, 0, CResourceManager.RM.GetString("BusinessPolicies_ApplicationVocabulary"), sImageBaseDirectory);
			this.childNodes.Add(oVocabularyNode);
		}

		public void GetPolicyAppNode()
		{
			WPTreeNode oPoliciesNode;
			oPoliciesNode = new CBPPoliciesNode(PageContext, this, application.Id, CResourceManager.RM.GetString("BusinessPolicies_ApplicationPolicies"), sImageBaseDirectory);
			this.childNodes.Add(oPoliciesNode);
		}

		public void GetPoliciesByApp(CSite oPageContext, CApplicationVO application)
		{
			// Must come before GetPolicies, which reads application.Id from this field rather than
			// from the parameter.
			this.application = application;

			ArrayList alPolicies = GetPolicies();
			foreach (PolicyVO policy in alPolicies)
			{
				// Child nodes receive the oPageContext parameter, while the fetch above used the
				// node's own page context field.
				childNodes.Add(new CBPPolicyNode(oPageContext, this, policy, sImageBaseDirectory));
			}
		}

		public void GetProcessesByApp(CSite oPageContext, CApplicationVO application)
		{
			this.application = application;

			ArrayList alProcesses = GetProcesses();
			foreach (ProcessVO process in alProcesses)
			{
				childNodes.Add(new CBPProcessNode(oPageContext, this, this.application, process, sImageBaseDirectory));
			}
		}


		private ArrayList GetProcesses()
		{

            return oPageContext.oBLBusinessPolicy.getApplicationProcesses(application.Id);
		}

		private ArrayList GetPolicies()
		{
			return oPageContext.oBLBusinessPolicy.getPolicies(0, application.Id, 0, (ICredential)oPageContext.oUser.Credential, true);
		}
	}
}
