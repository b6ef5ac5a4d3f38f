/*
 * Collects what the personal information report exports about one user: contact fields, user
 * properties keyed by column name, and the log lists. It is serialized to JSON as it stands, so
 * these lowercase property names become the keys of the downloaded file.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.Organization.PersonalInformation.Model
{
    public class PersonalInformationData
    {
        public string userName { get; set; }

        public string fullName { get; set; }

        public string contactEmail { get; set; }

        public string contactMessenger { get; set; }

        public string contactCell { get; set; }

        public DateTime reportCreationDate { get; set; }

        public Dictionary<string, string> userProperties { get; set; }

        public List<AuthenticationLog> authenticationLogs { get; set; }

        public List<SamlSessionLog> samlSessionLogs { get; set; }

        public List<Oauth2Log> oauth2Logs { get; set; }

        public List<EntityLog> entityLogs { get; set; }
        
        public List<AssignationLog> assignationLogs { get; set; }
    }
}
