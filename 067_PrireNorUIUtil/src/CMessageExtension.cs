using Prirenor.Settings;
using System.Net.Mail;

namespace PrireNor.UI.Util
{
    public static class CMessageExtension
    {
        /// <summary>
        /// Skips the recipients if the debugging property is set to true
        /// </summary>
        /// <param name="smtpClient">the mail client</param>
        public static void SkipRecipients(this MailMessage smtpClient)
        {
            // The flag defaults to false, so mail goes to its real recipients unless the setting
            // is explicitly turned on.
            bool skipRecipients = CSettingsFactory.GetBoolean("SkipRecipients", false);

            string testerEmail = CSettingsFactory.Settings["EmailRecipient"];

            // Both conditions are needed. If the flag is on but no tester address is configured,
            // the message is left untouched rather than being stripped of all recipients.
            if (skipRecipients && !string.IsNullOrEmpty(testerEmail))
            {
                // To, CC and Bcc are all cleared before the tester is added, so that no copy
                // reaches a real recipient while testing.
                smtpClient.To.Clear();
                smtpClient.CC.Clear();
                smtpClient.Bcc.Clear();

                smtpClient.To.Add(testerEmail);
            }
        }
    }
}
