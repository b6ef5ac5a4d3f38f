/*
 * Renders one collapsible section of the toolbox as a table row. The row holds a clickable header
 * with a toggle icon, a section icon and a localized title, followed by a content div that wraps
 * the control's children. WebControl rendering calls RenderBeginTag, then the children, then
 * RenderEndTag, so the two overrides must open and close matching tags. BAName ties the markup
 * together: it names the row, the toggle image id BAImg{name}, the content div id ifr{name} and
 * the BAShowData call.
 */
namespace PrireNor.UI.BusinessPolicies.Control
{
    using System.Threading;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using PrireNor.Authentication.Service;
    using PrireNor.Defs;
    using PrireNor.UI.WFBase;
    using Prirenor.Injection;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;

    /// <summary>
    /// Collapsible tab of the policy item toolbox
    /// </summary>
    [ParseChildren(false)]
    public class PolicyItemComponent : WebControl, INamingContainer
    {
        private string sName;
        private string sDisplayName;
        private string sImageName;
        private CSite oPageContext;

        public string BAName
        {
            get
            {
                return sName;
            }
            set
            {
                sName = value;
            }
        }

        public string BADisplayName
        {
            get
            {
                return sDisplayName;
            }
            set
            {
                // Setting the title requires a credential. Without one, the response status
                // becomes 401 and an HttpException ends the request.
                ICredential credential = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.LoadCredential(this.Context);
                if (credential == null)
                {
                    this.Context.Response.StatusCode = 401;
                    throw new HttpException(401, "Authentication error");
                }
                // The UI culture is switched to the user's before the lookup so the resource is
                // resolved in that language; the change stays on the thread after the setter
                // returns.
                Thread.CurrentThread.CurrentUICulture = credential.CurrentUiCulture;
                // The assigned value is a resource key. The getter returns the translated text,
                // not the key.
                sDisplayName = CResourceManager.RM.GetString(value);
            }
        }

        public string BAImageName
        {
            get
            {
                return sImageName;
            }
            set
            {
                sImageName = value;
            }
        }

        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            // The page is read at render time and must be a CSite.
            oPageContext = (CSite)this.Page;
            string pathToBaseDirectory = oPageContext.PathToBaseDirectory;
            // sName is written as given into the attributes and into the script call.
            writer.Write("<tr style=\"HEIGHT:1px;cursor:pointer\" BAName=\"" + sName + "\" BARef=\"\" onClick=\"BAShowData('" + sName + "')\" valign=\"top\">");
            writer.Write("<td>");
            writer.Write("<div class=\"bpGeneralTab\" >");
            writer.Write("<img id=\"BAImg" + sName + "\" src=\"" + pathToBaseDirectory + "img/WorkPortal/Frames/HeaderUp.gif\" width=\"16\" height=\"16\" alt=\"Click for close this tab\" class=\"iconImg\" border=\"0\"/>");
            writer.Write("<IMG src=\"" + pathToBaseDirectory + "img/BusinessPolicies/" + sImageName + "\" width=\"16\" height=\"16\" class=\"iconImg\" idCM=\"\" border=\"0\">");
            writer.Write("<SPAN class=\"itemContainerDisplayName BAHlColor\">");
            // Only the title is HTML-encoded here.
            writer.Write(HttpUtility.HtmlEncode(sDisplayName));
            writer.Write("</SPAN>");
            writer.Write("</div>");
            // Left open on purpose: RenderEndTag closes it after the child controls have rendered.
            writer.Write("<div id=\"ifr" + sName + "\" class=\"bpContentsTab\">");
        }

        public override void RenderEndTag(HtmlTextWriter writer)
        {
            writer.Write("</div>");
            writer.Write("</td>");
            writer.Write("</tr>");
        }
    }
}
