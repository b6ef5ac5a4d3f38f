/*
 * Edits a policy rule on top of the shared policy item page. Loading fetches the rule, translates
 * its names to display form and converts its rule code to editor XML. Saving reverses this: it
 * assembles rule code from the XML and translates names back to savable form before adding or
 * updating the rule.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Net.Mime;
using PrireNor.UI.WFBase;
using PrireNor.Defs.WFES;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Metadata.BusinessRules.Policies;
using Prirenor.Metadata;
using PrireNor.Render.Util;

namespace PrireNor.UI.BusinessPolicies
{
    /// <summary>
    /// Summary description for CBusinessPolicyRule.
    /// </summary>
    public class CBusinessPolicyRule : CBusinessPolicyItem
    {
        public PolicyRuleVO PolicyRule
        {
            get
            {
                return (PolicyRuleVO)this.policyItem;
            }
        }

        protected override void SavePolicyItem()
        {
            //The rule is saved with the last version of the serializer
            ComplexPolicyObjectsAssembler oAssembler = new ComplexPolicyObjectsAssembler();
            // Assembly comes first, so the rule handed to TranslateToSavable already holds the
            // code built from the posted XML.
            this.PolicyRule.RuleCode = oAssembler.AssembleRuleCode(this.policyItem.XmlCode);

            // Translate the names from display to save
            BusinessKeyTranslator.TranslateToSavable(this.PolicyRule);

            if (isNew)
            {
                Guid idPolicyItem = oBLBusinessPolicy.addPolicyItem(idPolicy, idPolicyVersion, idParentPrecondition, this.policyItem, oUser.idUser);

                // Redirects with the new item id so the reload opens the saved rule in edit mode.
                Response.Redirect("BusinessPolicyRule.aspx?idPolicy=" + idPolicy + "&idPolicyVersion=" + idPolicyVersion + "&idParentPrecondition=" + idParentPrecondition + "&idPolicyItem=" + idPolicyItem);
            }
            else
            {
                oBLBusinessPolicy.updatePolicyItem(this.policyItem, oUser.idUser);
            }
        }

        protected override PolicyItemVO LoadPolicyItem()
        {
            PolicyRuleVO policyRule = oBLBusinessPolicy.getPolicyRule(idPolicyItem, idPolicy, oUser.Credential);

            //Translate the names
            BusinessKeyTranslator.TranslateToDisplayable(policyRule);

            //the ruleCode is deserializad
            ISerializerFactory sFactory = SerializerFactoryManager.Instance.GetSerializerFactory(DEFAULT_SERIALIZER_VERSION);
            // The XML is produced after the display translation has run on the rule.
            policyRule.XmlCode = sFactory.GetRuleCodeSerializer().GetXmlCode(policyRule.RuleCode);

            return policyRule;
        }

        protected override PolicyItemVO CreatePolicyItem()
        {
            return new PolicyRuleVO();
        }
    }
}
