/*
 * Stores a task's assignation preconditions and the selected performer type. Type always returns
 * Objects.Assignations. Preconditions and SelectedPerformerType are both null until assigned.
 */
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.ProcessEngine.Assignations
{
    /// <summary>
    /// The assignations of a task.
    /// </summary>
    public class Assignations : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.Assignations; }
        }

        public System.Collections.Generic.List<Precondition> Preconditions { get; set; }

        public PerformersType? SelectedPerformerType { get; set; }
    }
}
