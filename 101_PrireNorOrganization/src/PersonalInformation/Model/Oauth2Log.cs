/*
 * Holds the UTC creation time of one OAuth2 record for the report.
 */
using System;

namespace PrireNor.Organization.PersonalInformation.Model
{
    public class Oauth2Log
    {
        public Oauth2Log(DateTime creationTimeUTC)
        {
            this.creationTimeUTC = creationTimeUTC;
        }

        public DateTime creationTimeUTC { get; set; }
    }
}
