using System.Collections.Generic;

namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// The uses of a live process attribute, by kind.
    /// </summary>
    public class AdhocAttibutesDependencesVO
    {
        public List<DependencesDetailsVO> forms { get; set; }

        public List<DependencesDetailsVO> expressions { get; set; }

        public List<DependencesDetailsVO> allocations { get; set; }

        public List<DependencesDetailsVO> allocationsUnused { get; set; }

        public List<DependencesDetailsVO> notifications { get; set; }
    }
}
