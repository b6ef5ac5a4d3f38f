/*
 * Creates a PropertyTemplateRequestInfo and copies context values into it. The render control and
 * the actions xpath are optional and checked for both presence and null. fileId and h_xpath are
 * read without any check.
 */
using PrireNor.Authentication;
using PrireNor.Render.JQuery.Metadata;
using PrireNor.Render.JQuery.Model.Controls;


namespace PrireNor.Render.JQuery.Model.Request
{
    public class PropertyTemplateRequestInfoBuilder : RequestInfoBuilder
    {

        public PropertyTemplateRequestInfoBuilder(ContextType type, Actions action)
            : base(type, action)
        {
        }

        protected override void CreateRequestInfo(CCredential credential)
        {
            RequestInfo = new PropertyTemplateRequestInfo(credential);
        }

        protected override void BuildRequestInfo()
        {
            PropertyTemplateRequestInfo propertyTemplateResquestInfo = (PropertyTemplateRequestInfo)RequestInfo;
            // When the entry is absent or null, ControlProperty keeps its default of null.
            if (_contextValues.ContainsKey("h_renderControl") && _contextValues["h_renderControl"] != null)
            {
                propertyTemplateResquestInfo.ControlProperty = (BasicControl)_contextValues["h_renderControl"];
            }

            if (_contextValues.ContainsKey("xpathactions") && _contextValues["xpathactions"] != null)
            {
                // ToString runs only after the null check, so a null entry leaves XpathActions
                // null rather than throwing.
                propertyTemplateResquestInfo.XpathActions = _contextValues["xpathactions"].ToString();
            }

            //Set the variable file Id
            propertyTemplateResquestInfo.FileId = _contextValues["fileId"];

            //Set the variable Xpath
            propertyTemplateResquestInfo.Xpath = _contextValues["h_xpath"].ToString();
        }
    }
}
