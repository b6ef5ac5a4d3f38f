using System;
using System.Diagnostics.CodeAnalysis;
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Entities;
using Prirenor.MD.BusinessEntities.Common;

namespace Prirenor.MD.BusinessEntities.Systems.Interfaces
{
    /// <summary>
    /// Defines the InterfaceResource class.
    /// </summary>
    public class InterfaceResource : MetadataJsonObject
    {
        /// <summary>
        /// Initializes a new instance of the InterfaceResource class.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public InterfaceResource()
            : base(Guid.NewGuid(), string.Empty)
        {
            // Resources deploy with their parent by default, the same as InterfaceEnvironment.
            DeployOnParent = true;
        }

        /// <summary>
        /// Initializes a new instance of the class with a specific id and name.
        /// </summary>
        public InterfaceResource(Guid id, string name)
            : base(id, name)
        {
            // Kept the same as the parameterless constructor.
            DeployOnParent = true;
        }

        /// <summary>
        /// Gets the object type.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public override Objects Type
        {
            // Fixed catalog kind for every resource.
            get { return Objects.InterfaceResource; }
        }

        /// <summary>
        /// Resources take part in overrides.
        /// </summary>
        public override OverrideStyle OverrideStyle
        {
            get { return OverrideStyle.Override; }
        }
    }
}
