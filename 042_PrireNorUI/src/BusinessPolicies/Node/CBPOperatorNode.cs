using Prirenor.Interfaces.Rules;
using PrireNor.UI.WFBase;

namespace PrireNor.UI.BusinessPolicies.Node
{
    /// <summary>
    /// 	Business policies tree node
    /// </summary>
    public class CBPOperatorNode : CBPDraggableNode
    {
        #region Constructors

        /// <summary>
        /// Node constructor by operator object
        /// </summary>
        /// <param name="oPageContext"></param>
        /// <param name="parentNode"></param>
        /// <param name="operatorVO"></param>
        /// <param name="sImageBaseDirectory"></param>
        public CBPOperatorNode(CSite oPageContext, CBPGenericNode parentNode, Prirenor.BusinessEntities.Rules.Policies.OperatorVO operatorVO, string sImageBaseDirectory)
            : base(oPageContext, parentNode, operatorVO.DisplayName, sImageBaseDirectory)
        {
            imagePath = sImageBaseDirectory + "Operator.gif";
            sElementID = "OPE-" + operatorVO.Id;
            this.onClickSentence = "";
            sAdditionalInfo = "BANodeType=\"ope\"";
        }

        #endregion
    }
}
