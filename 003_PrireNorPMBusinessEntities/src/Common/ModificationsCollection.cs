/*
 * List of modifications that can also be searched by user name.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.PM.BusinessEntities.Common {
    [Serializable]
    public class ModificationsCollection : List<Modification> {
        /// <summary>
        /// Case-insensitive; returns the first match in list order or null, and a null name matches
        /// only entries whose UserName is null.
        /// </summary>
        public Modification this[string userName] {
            get {
                foreach (Modification modification in this) {
                    if (string.Compare(modification.UserName, userName, true) == 0) {
                        return modification;
                    }
                }
                return null;
            }
        }
    }
}
