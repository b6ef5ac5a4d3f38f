/*
 * Catalog metadata object whose content is the raw text held in Json; both constructors mark it
 * DeployOnParent, and it reports catalog type ProcessProperties with OverrideStyle.Merge.
 */
namespace Prirenor.MD.BusinessEntities.Processes
{
    using System;
    using global::Prirenor.Catalog;
    using global::Prirenor.Catalog.BackwardCompatibility.Entities;

    [Serializable]
    public class ProcessProperties : MetadataObject
    {
        /// <summary>
        /// Generates a new random id and leaves the name empty.
        /// </summary>
        public ProcessProperties()
            : base(Guid.NewGuid(), string.Empty)
        {
            DeployOnParent = true;
        }

        public ProcessProperties(Guid id, string name)
            : base(id, name)
        {
            DeployOnParent = true;
        }

        public override global::Prirenor.Catalog.Objects Type
        {
            get { return global::Prirenor.Catalog.Objects.ProcessProperties; }
        }

        public string Json { get; set; }

        public override OverrideStyle OverrideStyle
        {
            get
            {
                return OverrideStyle.Merge;
            }
        }
    }
}
