using System;
using System.Diagnostics.CodeAnalysis;
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Entities;
using Prirenor.MD.BusinessEntities.Common;

namespace Prirenor.MD.BusinessEntities.Systems.Interfaces
{
    /// <summary>
    /// Defines the Interface class.
    /// </summary>
    [Serializable]
    public class Interface : MetadataJsonObject
    {
        /// <summary>
        /// Initializes a new instance of the Interface class.
        /// </summary>
        public Interface()
            : base(Guid.NewGuid(), string.Empty)
        {
            // Interfaces default to DeployOnParent false, unlike the environment and resource
            // objects, which default to true.
            DeployOnParent = false;
        }

        /// <summary>
        /// Initializes a new instance of the Interface class with a specific id and name.
        /// </summary>
        public Interface(Guid id, string name)
            : base(id, name)
        {
            // Kept the same as the parameterless constructor, so both ways of creating an
            // interface deploy the same way.
            DeployOnParent = false;
        }

        /// <summary>
        /// Gets the object type.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public override Objects Type
        {
            // Fixed kind for every interface, whatever its JSON holds.
            get { return Objects.Interface; }
        }

        /// <summary>
        /// Opts in to overrides, unlike the NotSupported default in MetadataObject.
        /// </summary>
        public override OverrideStyle OverrideStyle
        {
            get { return OverrideStyle.Override; }
        }
    }
}
