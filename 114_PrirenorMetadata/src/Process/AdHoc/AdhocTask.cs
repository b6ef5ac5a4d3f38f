/*
 * Holds one task of an ad hoc process as plain properties, with Type always returning
 * Objects.AdhocTask and tagged as the type property. Duration, DurationInMinutes and
 * GatewayDirection stay null when unset. The Successors and Alarms lists are not created here, so
 * they are null until assigned.
 */
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// A task of a live (ad hoc) process.
    /// </summary>
    public class AdhocTask : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.AdhocTask; }
        }

        public string DisplayName { get; set; }

        public AdhocTaskType TaskType { get; set; }

        public bool Deleted { get; set; }

        public bool AllowReassign { get; set; }

        public int? Duration { get; set; }

        public int? DurationInMinutes { get; set; }

        public GatewayDirectionType? GatewayDirection { get; set; }

        public System.Collections.Generic.List<Successor> Successors { get; set; }

        public System.Collections.Generic.List<TaskAlarm> Alarms { get; set; }
    }
}
