/*
 * String keys, mostly prefixed h_, naming the values an upload configuration carries (action,
 * attribute, scope, XPath, render, file, work item, status); only AjaxAction lacks the prefix. Any
 * lookup by these keys depends on the exact text.
 */
using System;

namespace PrireNor.Defs
{
    public class CECMDefs
    {
        #region Properties
        public const String Action = "h_action";

        public const String BAEntityAttrib = "h_idattrib";

        public const String ScopeId = "h_idScope";

	    public const String Xpath = "h_attribXpath";
	
        public const String IdRender = "h_idRender";

        public const String XPathContext = "h_xpathContext";
	
        public const String FileName = "h_fileName";
	
        public const String AjaxAction = "action";
        
        public const String idWorkItem = "h_idWorkItem";

        public const String idFile = "h_idFileUpload";

        public const String renderName = "h_renderName";

        public const String ecmStatus = "h_ecmStatus";
        #endregion
    }
}
