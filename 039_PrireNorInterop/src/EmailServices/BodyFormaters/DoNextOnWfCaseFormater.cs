using PrireNor.Commons.CryptographyServices;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Web.Interfaces.Integration.Messaging;
using System.Collections.Generic;
using System.Text;

namespace PrireNor.Interop.EmailServices.BodyFormaters
{
    public class DoNextOnWfCaseFormater : IBodyFormater
    {
        private readonly IPasswordCryptographyService _passwordCryptographyService;
        private readonly IResourceCatalog _resourceCatalog;
        private readonly string _userCultureName;
        private readonly string _caseLink;

        public DoNextOnWfCaseFormater(IPasswordCryptographyService passwordCryptographyService, IResourceCatalog resourceCatalog, string userCultureName, string caseLink)
        {
            ButtonsMetadata = new List<EmailButtonMetadata>();
            _passwordCryptographyService = passwordCryptographyService;
            _resourceCatalog = resourceCatalog;
            _userCultureName = string.IsNullOrEmpty(userCultureName) ? "default" : userCultureName;
            _caseLink = caseLink;
        }

        public string PrirenorProcessEmail { get; set; }

        public string UserName { get; set; }

        public string Domain { get; set; }

        public System.Guid CaseGuid { get; set; }

        public System.Guid WorkItemGuid { get; set; }

        public System.Guid MessageGuid { get; set; }

        public List<EmailButtonMetadata> ButtonsMetadata { get; set; }

        public string Format(string subject, string body)
        {
            string hrLine = _resourceCatalog.GetResource(_userCultureName, "EmailIntegrationLineCommentWarning");
            string warningBottom = _resourceCatalog.GetResource(_userCultureName, "EmailIntegrationLineCommentWarningBottom");

            string crypt = string.Format("DoNextOnWfCase:msgGuid:{0}|idCase:{1}|idWorkItem:{2}|userName:{3}|domain:{4}|userCulture:{5}|caseLink:{6}|", MessageGuid, CaseGuid, WorkItemGuid, UserName, Domain, _userCultureName, _caseLink);

            if (string.IsNullOrEmpty(hrLine))
            {
                hrLine = "If you have any additional comment, please write it down before the upper line" + "%0A" +
                         "Please do not edit anything beneath this message";
            }

            hrLine = hrLine.Replace(",", "%2C");
            hrLine = hrLine.Replace(" ", "%20");

            StringBuilder buttonsToAdd = new StringBuilder();
            StringBuilder formatedBody = new StringBuilder(body);

            int headerEnd = body.IndexOf("</header>");
            buttonsToAdd.AppendLine("<table style=\"padding-bottom: 10px;\"><tr>");

            string styleForButtonTemplate = ("style=\"background:linear-gradient(to bottom,white 0%,whitesmoke 100%);" +
                "border:1px solid #d5d5d5;border-radius:3px;padding:5px 12px;text-align:center;in-width:100px;font-family:Verdana,Geneva,sans-serif;" +
                "font-size:small;margin-top:30px;margin-right:15px;\"");

            foreach (var metaData in ButtonsMetadata)
            {
                buttonsToAdd.AppendFormat(
                    @"<td><a class='rplybutton' href='mailto:{0}?subject={1}&amp;X-Mailer=EEEE&amp;body=%0A%0A_________________________________________________________________%0A{2}%0A%0A{3}buttonGuid:{4}|%0A%0A{6}%0A' {5}>{7}</a></td>",
                    PrirenorProcessEmail,
                    string.Format("[{0}] {1}", metaData.ButtonCaption, subject).Replace("%", "%25").Replace("&", "%26").Replace("#", "%23").Replace("'", "%27"),
                    hrLine,
                    _passwordCryptographyService.Encrypt(crypt).Replace("+", "%2B"),
                    metaData.ButtonGuid,
                    styleForButtonTemplate,
                    warningBottom,
                    System.Net.WebUtility.HtmlEncode(metaData.ButtonCaption));
            }
            buttonsToAdd.AppendLine("</tr>");
            buttonsToAdd.AppendLine("</table>");

            headerEnd = formatedBody.ToString().IndexOf("</body>");
            formatedBody.Insert(headerEnd, buttonsToAdd.ToString());

            return formatedBody.ToString();
        }
    }
}
