using System;
using System.Diagnostics.CodeAnalysis;
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Entities;
using Prirenor.MD.BusinessEntities.Common;

namespace Prirenor.MD.BusinessEntities.Systems.Interfaces
{   
    /// <summary>
    /// Defines the InterfaceInstance class.
    /// </summary>
    public class InterfaceInstance : MetadataJsonObject
    {
        /// <summary>
        /// Initializes a new instance of the InterfaceInstance class.
        /// </summary>
        public InterfaceInstance()
            : base(Guid.NewGuid(), string.Empty)
        {
            // Instances do not deploy with their parent by default, which matches Interface rather
            // than the environment and resource objects.
            DeployOnParent = false;
        }

        /// <summary>
        /// Initializes a new instance of the InterfaceInstance class with a specific id and name.
        /// </summary>
        public InterfaceInstance(Guid id, string name)
            : base(id, name)
        {
            // Kept the same as the parameterless constructor, so creating by id does not change
            // deployment.
            DeployOnParent = false;
        }

        /// <summary>
        /// Gets the object type.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public override Objects Type
        {
            // Fixed catalog kind for every instance.
            get { return Objects.InterfaceInstance; }
        }

        /// <summary>
        /// Instances take part in overrides like the other interface objects.
        /// </summary>
        public override OverrideStyle OverrideStyle
        {
            get { return OverrideStyle.Override; }
        }
    }
}
