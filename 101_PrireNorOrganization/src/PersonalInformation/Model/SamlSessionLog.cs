/*
 * Holds the date of one SAML session record in the report.
 */
using System;

namespace PrireNor.Organization.PersonalInformation.Model
{
    public class SamlSessionLog
    {
        public SamlSessionLog(DateTime date)
        {
            this.date = date;
        }

        public DateTime date { get; set; }
    }
}
