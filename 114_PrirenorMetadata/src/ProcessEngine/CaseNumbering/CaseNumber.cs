using System;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.ProcessEngine.CaseNumbering
{
    /// <summary>
    /// The case numbering of an application or a live process: a sequence (with prefix and suffix) or a
    /// rule gives the number; with neither, 017's default generator uses the case id. Written from 017's
    /// callers (CaseNumberManager and its generators, LiveProcessEngineClient).
    /// </summary>
    public class CaseNumber : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.CaseNumber; }
        }

        public AssignationTimeType AssignationTime { get; set; }

        public string Prefix { get; set; }

        public string Suffix { get; set; }

        /// <summary>The sequence that numbers the cases.</summary>
        public Guid? Sequence { get; set; }

        /// <summary>The rule that gives the case number.</summary>
        public Guid? Rule { get; set; }
    }
}
