/*
 * Holds one user to notify, an optional delegated user, a contact email and the user's workitems
 * grouped by role id.
 */
using System.Collections.Generic;

namespace PrireNor.WFES
{
    public class UserToNotify {
        public int idUser { get; set; }
        public int? delegatedUser { get; set; }
        //<key: idRol, List<workitems>
        public Dictionary<int, List<CWorkItem>>  tasks { get; set; }

        public string contactEmail { get; set; }
    }
}
