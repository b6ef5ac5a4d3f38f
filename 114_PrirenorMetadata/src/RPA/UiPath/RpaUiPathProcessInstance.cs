/*
 * Stores a process as placed in a workflow. It holds the Guid? of the process and of its input and
 * output mappings, the error-mapping settings, Retries and Interval as plain ints, and
 * AttendedData. No unit or range is enforced on Retries or Interval, and the nullable and
 * reference members stay null until set.
 */
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using System;

namespace Prirenor.Metadata.RPA.UiPath
{
    /// <summary>
    /// A UiPath process placed in a workflow, with its mappings.
    /// </summary>
    public class RpaUiPathProcessInstance : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.InterfaceRpaUiPathProcessInstance; }
        }

        public string DisplayName { get; set; }

        public Guid? RpaUiPathProcess { get; set; }

        public Guid? InputMapping { get; set; }

        public Guid? OutputMapping { get; set; }

        public bool AllowErrorMapping { get; set; }

        public Guid? TransitionErrorGuid { get; set; }

        public int Retries { get; set; }

        public int Interval { get; set; }

        public AttendedData AttendedData { get; set; }
    }
}
