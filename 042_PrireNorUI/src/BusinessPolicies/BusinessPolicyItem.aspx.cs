/*
 * Serves as the shared base for the policy item editor pages. Page_Load checks authorization,
 * reads the policy, version, parent precondition and item GUIDs, and either builds a new item
 * through CreatePolicyItem or loads one through LoadPolicyItem; subclasses supply both, plus
 * SavePolicyItem. When the save flag is set, the toolbox properties, the posted XML and the
 * vocabulary contexts are copied onto the item before the subclass saves it. LoadControls then
 * hands the item to the toolbox. The remaining helpers produce script and menu HTML for the page
 * markup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Net.Mime;
using PrireNor.Render.Util;
using Prirenor.BusinessEntities.Rules.Policies;
using PrireNor.Defs.WFES;
using Prirenor.Metadata.BusinessRules.Policies;
using Prirenor.Metadata;
using PrireNor.UI.BusinessPolicies.Control;
using PrireNor.UI.WFBiz.WPControls;

namespace PrireNor.UI.BusinessPolicies
{
	/// <summary>
	/// BusinessPolicyItem 
	/// </summary>
    public class CBusinessPolicyItem : PrireNor.UI.WFBiz.CSite
    {
        /// <summary>
        /// Holds the item being edited for the whole request; each later step reads it, and
        /// subclasses cast it to their own item type.
        /// </summary>
        protected PolicyItemVO policyItem;
        protected Guid idPolicy;
        protected Guid idPolicyVersion;
        protected Guid idParentPrecondition;
        protected Guid idPolicyItem;
        /// <summary>
        /// True when idPolicyItem equals Guid.Empty. It decides between create and update and
        /// whether the duplicate-name check runs.
        /// </summary>
        protected Boolean isNew;

        protected CPolicyItemToolbox itemToolbox;

        /// <summary>
        /// Serializer version that subclasses use when converting stored code to and from editor
        /// XML.
        /// </summary>
        protected const int DEFAULT_SERIALIZER_VERSION = 0;


        #region Web Form Designer generated code
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion


        private void Page_Load(object sender, System.EventArgs e)
        {
            CheckUserAuthorization(Prirenor.MD.BusinessEntities.Security.AuthorizationPages.BusinessPolicies);
            idPolicy = A.ReadQFGuid("idPolicy");
            // Guid.Empty here means the item sits directly under the policy version rather than
            // under a precondition.
            idParentPrecondition = A.ReadQFGuid("idParentPrecondition", Guid.Empty);
            idPolicyVersion = A.ReadQFGuid("idPolicyVersion");
            idPolicyItem = A.ReadQFGuid("idPolicyItem");

            //Save from form:
            Boolean bSave = false;

            isNew = (idPolicyItem == Guid.Empty);

            //Inicialization
            if (isNew)
            {
                // A new item is tied to the requested version and policy by GUID, so saving knows
                // where it belongs.
                policyItem = CreatePolicyItem();
                policyItem.PolicyVersion = new PolicyVersionVO(1, 0, 1);
                policyItem.PolicyVersion.Guid = idPolicyVersion;
                policyItem.PolicyVersion.GuidPolicy = idPolicy;   
            }
            else
            {
                policyItem = LoadPolicyItem();
            }

            //Gets page variables
            if (A.ReadQFString("bSavePolicyItem").Length > 0)
                bSave = Convert.ToBoolean(A.ReadQFString("bSavePolicyItem"));

            // The flag text goes through Convert.ToBoolean, so only true or false in any case is
            // accepted and other text throws FormatException. An empty value leaves bSave false.
            if (bSave)
            {
                policyItem.Name = itemToolbox.ItemProperties.ItemName;
                policyItem.DisplayName = itemToolbox.ItemProperties.DisplayName;
                policyItem.Description = itemToolbox.ItemProperties.Description;
                policyItem.Priority = itemToolbox.ItemProperties.Priority;
                policyItem.Enabled = itemToolbox.ItemProperties.ItemEnabled;
                policyItem.EnabledFromDate = itemToolbox.ItemProperties.EnabledFromDate;
                policyItem.EnabledToDate = itemToolbox.ItemProperties.EnabledToDate;
                policyItem.XmlCode = A.ReadQFString("policyItemXml"); 
                policyItem.VocabularyContexts = GetVocabularyContexts(A.ReadQFString("selectedVocabularyContexts"));

                // Define the parent container
                Guid idParent = (idParentPrecondition == Guid.Empty) ? idPolicyVersion : idParentPrecondition;

                //Check if the name of the policy item exists in the policy in this version
                //This only is posible in a new policy item, in edition no, because the conditions
                //to store must be in the same version (for example a rule).
                if (isNew && oBLBusinessPolicy.existsPolicyItemName(idPolicy, idParent, policyItem.Name))
                {
                    // On a duplicate name the item keeps the posted values but is not saved, and
                    // the page renders again with the alert.
                    Response.Write(@"<script language:javascript> alert('" + CResourceManager.RM.GetString("BusinessPolicies_Error_Duplicate_PolicyItemName") + "') </script>");
                }
                else
                {
                    SavePolicyItem();
                }
            }
            
            // Runs after any save, so the toolbox shows the item as it now stands. The subclasses
            // shown redirect after adding a new item, which ends the response before this point.
            LoadControls();
        }

        /// <summary>
        /// Subclasses should implement this method to save the corresponding granulation 
        /// </summary>
        protected virtual void SavePolicyItem()
        {
        }

        /// <summary>
        /// Subclasses override this to fetch the existing item; the base returns null.
        /// </summary>
        protected virtual PolicyItemVO LoadPolicyItem()
        {
            return null;
        }

        /// <summary>
        /// Subclasses should implement this method to instantiate the corresponding
        /// subclass of Policy item
        /// </summary>
        protected virtual PolicyItemVO CreatePolicyItem()
        {
            // The base returns null, so Page_Load depends on a subclass override; with null,
            // setting PolicyVersion on a new item would throw NullReferenceException.
            return null;
        }

        /// <summary>
        /// Turns a comma-separated list of context GUIDs into looked-up contexts in list order, so
        /// two GUIDs give two entries. An empty string gives an empty list. A malformed entry,
        /// including an empty one left by a trailing comma, makes the Guid constructor throw
        /// FormatException.
        /// </summary>
        protected virtual List<VocabularyContext> GetVocabularyContexts(String sVocabularyContexts)
        {
            // Nothing selected
            if (sVocabularyContexts.Length == 0)
                return new List<VocabularyContext>();

            List<VocabularyContext> oContexts = new List<VocabularyContext>();
            String[] aGuids = sVocabularyContexts.Split(',');
            foreach (String sGuidContext in aGuids)
            {
                Guid idVocabularyContext = new Guid(sGuidContext);                                                
                oContexts.Add(oBLBusinessPolicy.getVocabularyContext(idVocabularyContext));
            }

            return oContexts;
        }

        protected virtual void LoadControls()
        {
            itemToolbox.PolicyItem = policyItem;
            itemToolbox.LoadControls();
        }

        protected virtual String GetArgumentContextMenu()
        {
            WPContextMenu oContextMenu = new WPContextMenu("popupMenuArgument", 200);
            oContextMenu.AddItem(new WPContextMenuItem("ResetArgument", PathToBaseDirectory + "img/WorkPortal/ContextMenu/CMDelete.png", "resetArgument(this);"));            
            return oContextMenu.GetHTML();
        }

        /// <summary>
        /// Builds one block of script per operator. For an operator with Id 3 it declares oOption3,
        /// sets its text and value, and adds it to the select element whose id is
        /// operatorComboName.
        /// </summary>
        protected virtual String GetOperatorComboScript(string operatorComboName)
        {
            ArrayList aOperators = OperatorManager.getInstance().getOperators();

            String html = "";
            foreach (OperatorVO oOperator in aOperators)
            {
                String optionName = "oOption" + oOperator.Id;

                html += optionName + " = document.createElement('OPTION');\r\n";
                html += optionName + ".text='" + oOperator.DisplayName + "';\r\n";
                html += optionName + ".value='" + oOperator.Id + "';\r\n";

                html += "document.getElementById('" + operatorComboName + "').options.add(" + optionName + ");\r\n";
            }
            return html;
        }

        /// <summary>
        /// Backslashes are doubled first so that the backslashes added by the later replacements
        /// are not doubled again; for example, it's becomes it\'s.
        /// </summary>
        protected virtual String GetPolicyItemXML()
        {
            // Backslashes, single quotes and line breaks are escaped so the XML can sit inside a
            // single-quoted JavaScript string.
            return this.policyItem.XmlCode.Replace("\\", "\\\\").Replace("'", "\\'")
                .Replace("\r", "\\r").Replace("\n", "\\n")
                .Replace("\u2028", "\\u2028").Replace("\u2029", "\\u2029");
        }

        protected virtual Boolean IsEditable()
        {
            return this.policyItem.Editable;
        }

        /// <summary>
        /// Resolves the owning policy through the business layer rather than taking idPolicy.
        /// </summary>
        protected Guid GetPolicyId(PolicyItemVO policyItem)
        {
            return oBLBusinessPolicy.getPolicyFromPolicyItem(policyItem).Guid;
        }
    }
}
