/*
 * Base for policy tree nodes that can carry an override. It records which object is overridden and
 * whether the override is active. For preconditions it also records the policy, version and level
 * used to load children on demand. Subclasses fill these fields in their constructors.
 * GetNodeTitle then renders the three-cell row, adding a lazy-load toggle only for preconditions,
 * and GetOverrideText shows the label bold with a reset link when the node is in override.
 */
using Prirenor.MD.BusinessEntities.Policies;
using PrireNor.Defs;
using PrireNor.UI.WFBase;
using PrireNor.UI.WFBiz.WPControls;
using System;
using System.IO;
using System.Text;

namespace PrireNor.UI.BusinessPolicies.Node
{
    /// <summary>
    /// 	Business policies tree node
    /// </summary>
    public class CBPOverridableNode : CBPGenericNode
    {
        #region Attributes
        /// <summary>
        /// When true, the label is rendered bold and followed by the reset link.
        /// </summary>
        protected bool _inOverride;
        /// <summary>
        /// Together with _guidObject, this is passed to the client resetOverride call to identify
        /// the object to reset.
        /// </summary>
        protected EOverridablePolicyObject _objectType;
        protected Guid _guidObject;
        /// <summary>
        /// This field, the version guid and _levelNode only feed the getPolicyItemsOnDemand
        /// arguments, which are written just when _isPrecondition is true.
        /// </summary>
        protected Guid _idPolicy;
        protected Guid? _guidPolicyVersion;
        protected int _levelNode;
        /// <summary>
        /// Switches GetNodeTitle between a clickable plus or minus toggle and an empty spacer cell.
        /// </summary>
        protected bool _isPrecondition;
        #endregion Attributes

        #region Properties
        public bool InOverride
        {
            get { return _inOverride; }
            set { _inOverride = value; }
        }

        public EOverridablePolicyObject ObjectTypeToOverride
        {
            get { return _objectType; }
            set { _objectType = value; }
        }

        public Guid GuidOverrideObject
        {
            get { return _guidObject; }
            set { _guidObject = value; }
        }

        public Guid? GuidPolicyVersion
        {
            get { return _guidPolicyVersion; }
            set { _guidPolicyVersion = value; }
        }

        public Guid IdPolicy
        {
            get { return _idPolicy; }
            set { _idPolicy = value; }
        }

        public int LevelNode
        {
            get { return _levelNode; }
            set { _levelNode = value; }
        }

        public bool IsPrecondition
        {
            get { return _isPrecondition; }
            set { _isPrecondition = value; }
        }
        #endregion Properties

        #region Constructors

        public CBPOverridableNode(CSite oPageContext, CBPGenericNode parentNode, string sDisplayName, string sImageBaseDirectory): base(oPageContext, parentNode, sDisplayName, sImageBaseDirectory)
        {
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// Mark current node as node in override
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="idObject"></param>
        public void SetOverrideNode(EOverridablePolicyObject objectType, Guid idObject)
            {
                // Sets all three override fields together. The markup reflects them only when
                // GetNodeTitle next runs.
                _inOverride = true;
                _objectType = objectType;
                _guidObject = idObject;
        }
        #endregion Methods

        #region Overrides
        protected override string GetNodeTitle(string toogleImagePath, WPTreeNodeStyle nodeStyle, int iLevel)
        {
            StringBuilder title = new StringBuilder();
            // For a precondition, hideChildren picks plus.gif when collapsed and minus.gif when
            // expanded. Other nodes get empty.gif, which the check below then leaves out.
            string imagePath = _isPrecondition ? Path.Combine(toogleImagePath, hideChildren ? "plus.gif" : "minus.gif") : Path.Combine(toogleImagePath, "empty.gif");

            title.AppendFormat("<table {0} cellpadding=\"0\" cellspacing=\"0\">", id);
            title.Append("<tr>\n");

            title.Append("<td class=\"BANode\">\n");
            if (imagePath.Length > 0 && _isPrecondition)
            {
                // Slots 3 to 6 are the policy id, version guid, object guid and level, and slot 2
                // (the extra anchor tags) goes last. A null GuidPolicyVersion formats as an empty
                // string, giving "" in the call, and the level is written unquoted as a number.
                title.AppendFormat("\t<IMG src='{0}' width=\"16\" height=\"16\" border=\"0\" class=\"{1}\" style=\"cursor:pointer\" onClick='getPolicyItemsOnDemand(this,\"{3}\",\"{4}\",\"{5}\",{6})' {2} />\n",
                                    imagePath, nodeStyle.imageClass, GetAnchorAditionalTags(), IdPolicy, GuidPolicyVersion, GuidOverrideObject, LevelNode);
			}

            title.Append("</td>\n");

            title.Append("<td> \n");
            // This resolves to this class's own GetNodeImage, which renders the icon from the
            // imagePath field, not the local toggle path.
            GetNodeImage(nodeStyle, title);
            title.Append("</td>");

            title.Append("<td nowrap>");
            GetOverrideText(nodeStyle, title);
            title.Append("</td>");

            title.Append("</tr>");
            title.Append("</table>");

            return title.ToString();
        }

        /// <summary>
        /// This method is declared virtual here instead of overriding, so calls made from this
        /// class bind to this version. Its output matches the base one.
        /// </summary>
        protected virtual void GetNodeImage(WPTreeNodeStyle nodeStyle, StringBuilder title)
        {
            if (imagePath.Length > 0)
            {
	            title.AppendFormat("\t<IMG src='{0}'  border=\"0\" class=\"{1}\"/>\n", imagePath, nodeStyle.imageClass);
            }
        }

        /// <summary>
        /// Subclasses override this version to add context menus and hidden inputs. The bold style
        /// here applies only when _inOverride is set.
        /// </summary>
        protected virtual void GetNodeText(WPTreeNodeStyle nodeStyle, StringBuilder title)
        {
	        string sIdLine = (sElementID.Length > 0 ? "id=\"" + sElementID + "\"" : "");
	        string style = _inOverride ? "style=\'font-weight:bold\'" : "";

	        title.AppendFormat("<SPAN class='{0}' {1} onclick='{2}' {3} >\n", nodeStyle.displayNameClass, sIdLine, onClickSentence, style);
	        title.Append(displayName);
	        title.Append("</SPAN>\n");
        }

        private void GetOverrideText(WPTreeNodeStyle nodeStyle, StringBuilder title)
            {
	        // In override, the label is followed by a reset link; otherwise only the label is
	        // written.
	        if (_inOverride)
	        {
		        // Render main text
		        GetNodeText(nodeStyle, title);
		        // The localized confirmation text is joined into the JavaScript call in double
		        // quotes, next to the object type name and guid.
		        string sMsg =
			        CResourceManager.RM.GetString(
				        "BusinessPoliciesAdmin_ResetOverrideMessage");
		        // Reset option
		        title.AppendFormat(
			        "<a class='{0}' style='color:blue; display:inline-block' onclick='{1}' >\n", nodeStyle.displayNameClass,
			        "resetOverride(this, \"" + _objectType + "\",\"" + _guidObject + "\",\"" + sMsg + "\")");
		        // The link text is the localized reset option label.
		        title.Append(CResourceManager.RM.GetString("BusinessPoliciesAdmin_ResetOption"));
		        title.Append("</a>\n");
	        }
	        else
	        {
		        GetNodeText(nodeStyle, title);
	        }
        }
        #endregion Overrides
    }
}
