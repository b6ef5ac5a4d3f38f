/*
 * Settings shared by policy items: display name, description, priority, an enabled date range, a
 * policy version Guid and an Enabled flag.
 */
using System;

namespace Prirenor.MD.BusinessEntities.Policies
{
    public class Item
    {
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public int Priority { get; set; }
        public DateTime EnabledFromDate { get; set; }
        public DateTime EnabledToDate { get; set; }
        public Guid GuidPolicyVersion { get; set; }
        /// <summary>
        /// Enabled is a public field, not a property. XmlSerializer still writes public fields.
        /// </summary>
        public bool Enabled;
    }
}
