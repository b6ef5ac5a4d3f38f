/*
 * Edits a precondition on top of the shared policy item page. It supplies a new PreconditionVO and
 * loads an existing one with its stored code converted to editor XML. On save it assembles the
 * code back from that XML before adding or updating the precondition.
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
    /// Summary description for CBusinessPolicyPrecondition.
    /// </summary>
    public class CBusinessPolicyPrecondition : CBusinessPolicyItem
    {
        public PreconditionVO Precondition
        {
            get
            {
                // The cast throws InvalidCastException unless policyItem came from this class's
                // CreatePolicyItem or LoadPolicyItem.
                return (PreconditionVO)this.policyItem;
            }
        }

        protected override void SavePolicyItem()
        {
            ComplexPolicyObjectsAssembler oAssembler = new ComplexPolicyObjectsAssembler();
            this.Precondition.Code = oAssembler.AssemblePreconditionCode(this.policyItem.XmlCode);

            if (isNew)
            {
                Guid idPolicyItem = oBLBusinessPolicy.addPolicyItem(idPolicy, idPolicyVersion, idParentPrecondition, this.policyItem, oUser.idUser);

                // The redirect carries the new item id, so the reload finds a non-empty
                // idPolicyItem and opens the item in edit mode. Response.Redirect also ends the
                // current response.
                Response.Redirect("BusinessPolicyPrecondition.aspx?idPolicy=" + idPolicy + "&idPolicyVersion=" + idPolicyVersion + "&idParentPrecondition=" + idParentPrecondition + "&idPolicyItem=" + idPolicyItem);
            }
            else
            {
                oBLBusinessPolicy.updatePolicyItem(this.policyItem, oUser.idUser);
            }
        }

        protected override PolicyItemVO LoadPolicyItem()
        {
            PreconditionVO precondition = oBLBusinessPolicy.getPrecondition(idPolicyItem, idPolicy, oUser.Credential);

            //the conditionCode, is deserializad
            ISerializerFactory sFactory = SerializerFactoryManager.Instance.GetSerializerFactory(DEFAULT_SERIALIZER_VERSION);
            // The stored code is turned into XML with the default serializer version so the editor
            // can show it.
            precondition.XmlCode = sFactory.GetPreconditionCodeSerializer().GetXmlCode(precondition.Code);
            
            return precondition;
        }

        protected override PolicyItemVO CreatePolicyItem()
        {
            return new PreconditionVO();
        }
    }
}
