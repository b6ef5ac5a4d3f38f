using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Entities;
using Prirenor.MD.BusinessEntities.Common;
using System;

namespace Prirenor.MD.BusinessEntities.Systems.Connectors
{
    /// <summary>
    /// Connector settings are held in the JSON payload inherited from MetadataJsonObject.
    /// </summary>
    [Serializable]
    public class Connector : MetadataJsonObject
    {
        #region Constructors

        /// <summary>
        /// Default construtor
        /// </summary>
        public Connector()
            : base(Guid.NewGuid(), string.Empty)
        {
            // Connectors do not deploy with their parent by default.
            DeployOnParent = false;
        }

        /// <summary>
        /// Constructor, requires parameters to initialize all class properties.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        public Connector(Guid id, string name)
            : base(id, name)
        {
            // Kept the same as the parameterless constructor.
            DeployOnParent = false;
        }
        #endregion Constructors

        // <summary>
        /// <see cref="MetadataObject"/>
        /// </summary>
        public override Objects Type
        {
            // Fixed catalog kind for every connector.
            get { return Objects.Connector; }
        }

        /// <summary>
        /// Connectors take part in overrides.
        /// </summary>
        public override OverrideStyle OverrideStyle
        {
            get { return OverrideStyle.Override; }
        }
    }
}
