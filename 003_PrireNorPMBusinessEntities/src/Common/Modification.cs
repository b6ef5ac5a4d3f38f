/*
 * Pairs a modification date with the name of the user who made it.
 */
using System;

namespace PrireNor.PM.BusinessEntities.Common {
    [Serializable]
    public class Modification {
        public DateTime Date { get; set; }
        public string UserName { get; set; }
    }
}
