/*
 * Site page base that can mail a subject and body to a list of recipients through the mail
 * service.
 */
using System.Collections;

using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

using PrireNor.Commons;
using PrireNor.Defs.Mail;
using PrireNor.UI.WFBase;

namespace PrireNor.UI.WFBiz
{
	public class CForum:CSite
	{
		public CForum() : base()
		{
		}
		/// <summary>
		/// Returns an empty list unless overridden.
		/// </summary>
		protected virtual ArrayList GetRecipients()
		{
			ArrayList alRecipients = new ArrayList();
			return alRecipients;
		}
		/// <summary>
		/// Joins the addresses with commas and then removes the trailing comma. Example: "a", "b"
		/// gives "a,b". With no recipients nothing is sent.
		/// </summary>
		protected virtual void SendEmail(ArrayList alRecipients,string sSubject,string sBody)
		{
			string sEmailTo = string.Empty;
			foreach (string sMail in alRecipients)
				sEmailTo += sMail + ",";
			if (sEmailTo.Length > 0)
			{
				sEmailTo = sEmailTo.Remove(sEmailTo.Length-1,1);
                
				ServiceLocator.GlobalLazyComponentForLegacyCode<IMailService>.Service.SendEmailBasic(sEmailTo,sSubject,sBody);
			}		
		}
	}
}
