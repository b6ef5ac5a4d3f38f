/*
 * Edits a rule table on top of the shared policy item page. Saving splits the posted XML into its
 * ruleCode elements and assembles each into a RuleCodeVO. It then passes the XML to a serializer
 * built around the same table and adds or updates that table. Loading reads the table's XML back
 * through a serializer of the default version.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Net.Mime;
using System.Xml;

using Prirenor.Metadata;
using PrireNor.UI.WFBase;
using PrireNor.Defs.WFES;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Metadata.BusinessRules.Policies;

namespace PrireNor.UI.BusinessPolicies
{
    /// <summary>
    /// Summary description for CBusinessPolicyRuleTable.
    /// </summary>
    public class CBusinessPolicyRuleTable : CBusinessPolicyItem
    {
        public PolicyRuleTableVO PolicyRuleTable
        {
            get
            {
                return (PolicyRuleTableVO)this.policyItem;
            }
        }

        protected override void SavePolicyItem()
        {     
            //Serializes the rule table  
            PolicyRuleTable.RulesCode = GetRulesCode();
            ISerializerFactory sFactory = SerializerFactoryManager.Instance.GetSerializerFactory(DEFAULT_SERIALIZER_VERSION);
            // The serializer wraps the same PolicyRuleTable instance that is saved next, and the
            // editor XML is assigned through its XmlCode property.
            new PolicyRuleTableSerializer(sFactory, PolicyRuleTable).XmlCode = policyItem.XmlCode;

            if (isNew)
            {
                Guid idPolicyItem = oBLBusinessPolicy.addPolicyItem(idPolicy, idPolicyVersion, idParentPrecondition, policyItem, oUser.idUser);
                // The redirect carries the new item id so the reload opens the table in edit mode.
                Response.Redirect("BusinessPolicyRuleTable.aspx?idPolicy=" + idPolicy + "&idPolicyVersion=" + idPolicyVersion + "&idParentPrecondition=" + idParentPrecondition + "&idPolicyItem=" + idPolicyItem);
            }
            else
            {
                oBLBusinessPolicy.updatePolicyItem(this.policyItem, oUser.idUser);
            }
        }

        protected override PolicyItemVO LoadPolicyItem()
        {
            PolicyRuleTableVO policyDecisionTable = oBLBusinessPolicy.getPolicyRuleTable(idPolicyItem, idPolicy, oUser.Credential);
            // The serializer's XmlCode getter supplies the XML that the editor shows.
            PolicyRuleTableSerializer serializer = new PolicyRuleTableSerializer(SerializerFactoryManager.Instance.GetSerializerFactory(DEFAULT_SERIALIZER_VERSION), policyDecisionTable);

            //Sets the deserialize policy rule table
            policyDecisionTable.XmlCode = serializer.XmlCode;
            return policyDecisionTable;
        }

        protected override PolicyItemVO CreatePolicyItem()
        {
            return new PolicyRuleTableVO();
        }

        private List<RuleCodeVO> GetRulesCode()
        {
            ComplexPolicyObjectsAssembler oAssembler = new ComplexPolicyObjectsAssembler();
            List<RuleCodeVO> rules = new List<RuleCodeVO>();

            System.Xml.XmlDocument xmlRuleSet = new XmlDocument();
            // With no resolver, external resources referenced by the XML are not fetched while
            // loading.
            xmlRuleSet.XmlResolver = null;
            StringReader reader = new StringReader(this.policyItem.XmlCode);
            xmlRuleSet.Load(reader);
            // Matches ruleCode elements at any depth, in document order. XML with two of them
            // yields two rules, and XML with none yields an empty list. Malformed XML makes Load
            // throw XmlException.
            XmlNodeList rulecodes = xmlRuleSet.GetElementsByTagName("ruleCode");
            foreach (XmlNode oRuleCode in rulecodes)
            {
                // InnerXml gives the assembler the element's content without the ruleCode wrapper.
                rules.Add(oAssembler.AssembleRuleCode(oRuleCode.InnerXml));
            }
            
            return rules;
        }
    }
}
