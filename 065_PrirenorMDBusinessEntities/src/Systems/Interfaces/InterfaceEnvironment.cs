using System;
using System.Diagnostics.CodeAnalysis;
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Entities;
using Prirenor.MD.BusinessEntities.Common;

namespace Prirenor.MD.BusinessEntities.Systems.Interfaces
{
    /// <summary>
    /// Environment settings for an interface, held as JSON and deployed together with the parent by
    /// default.
    /// </summary>
    public class InterfaceEnvironment : MetadataJsonObject
    {
        /// <summary>
        /// Default construtor
        /// </summary>
        [ExcludeFromCodeCoverage]
        public InterfaceEnvironment()
            : base(Guid.NewGuid(), string.Empty)
        {
            // True in both constructors, the opposite of Interface and InterfaceInstance.
            DeployOnParent = true;
        }

        /// <summary>
        /// Constructor, requires parameters to initialize all class properties.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        public InterfaceEnvironment(Guid id, string name)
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
            // Fixed catalog kind for every environment entry.
            get { return Objects.InterfaceEnvironment; }
        }

        /// <summary>
        /// Environment entries take part in overrides.
        /// </summary>
        public override OverrideStyle OverrideStyle
        {
            get { return OverrideStyle.Override; }
        }
    }
}
