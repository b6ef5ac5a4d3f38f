/*
 * Carries one authentication record, made of its ipAddress, date and type, which the report JSON
 * writes out under these exact property names.
 */
using System;

namespace PrireNor.Organization.PersonalInformation.Model
{
    public class AuthenticationLog
    {

        public AuthenticationLog(string ipAddress, DateTime date, string type)
        {
            this.ipAddress = ipAddress;
            this.date = date;
            this.type = type;
        }

        public string ipAddress { get; set; }

        public DateTime date { get; set; }

        public string type { get; set; }

    }
}
