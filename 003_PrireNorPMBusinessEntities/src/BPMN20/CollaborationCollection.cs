/*
 * Holds collaborations and looks one up by display name.
 */
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN20 {
    public class CollaborationCollection : ElementCollection<Collaboration> {
        public CollaborationCollection() { }
        /// <summary>
        /// Scans in order and returns the first item whose DisplayName equals name under a
        /// culture-sensitive, case-sensitive comparison, or null when none matches.
        /// </summary>
        public Collaboration FindByName(string name) {
            Collaboration result = null;
            foreach (Collaboration item in this) {
                if (string.Compare(item.DisplayName, name) == 0) {
                    result = item;
                    break;
                }
            }
            return result;
        }
    }
}
