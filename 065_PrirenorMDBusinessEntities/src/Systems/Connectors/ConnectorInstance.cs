using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Entities;
using Prirenor.MD.BusinessEntities.Common;
using System;

namespace Prirenor.MD.BusinessEntities.Systems.Connectors
{
    /// <summary>
    /// A concrete connector instance whose settings are held as JSON.
    /// </summary>
    [Serializable]
    public class ConnectorInstance : MetadataJsonObject
    {
        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        public ConnectorInstance() : base(Guid.NewGuid(), string.Empty)
        {
            // Does not deploy with the parent by default.
            DeployOnParent = false;
        }

        /// <summary>
        /// Constructor, requires parameters to initialize all class properties.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        public ConnectorInstance(Guid id, string name)
            : base(id, name)
        {
            // Kept the same as the parameterless constructor.
            DeployOnParent = false;
        }

        #endregion Constructors

        /// <summary>
        /// <see cref="MetadataObject"/>
        /// </summary>
        public override Objects Type
        {
            // Fixed catalog kind for every connector instance.
            get { return Objects.ConnectorInstance; }
        }

        /// <summary>
        /// Instances take part in overrides.
        /// </summary>
        public override OverrideStyle OverrideStyle
        {
            get { return OverrideStyle.Override; }
        }
    }
}
