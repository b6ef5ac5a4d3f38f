/*
 * Connector configuration that derives from MetadataJsonObject and reports
 * Objects.ConnectorConfiguration. It supports overriding but does not deploy with its parent.
 */
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Entities;
using Prirenor.MD.BusinessEntities.Common;
using System;

namespace Prirenor.MD.BusinessEntities.Systems.Connectors
{
    [Serializable]
    public class ConnectorConfiguration : MetadataJsonObject
    {
        #region Constructors

        /// <summary>
        /// Default constructors
        /// </summary>
        public ConnectorConfiguration()
            : base(Guid.NewGuid(), string.Empty)
        {
            // The parameterless constructor assigns a fresh random Guid and an empty name. Setting
            // false here keeps a new configuration from deploying with its parent.
            DeployOnParent = false;
        }

        /// <summary>
        /// Constructor, requires parameters to initialize all class properties.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        public ConnectorConfiguration(Guid id, string name)
            : base(id, name)
        {
            // Sets the same false value for an explicit id and name, so both construction paths
            // agree.
            DeployOnParent = false;
        }
        #endregion Constructors

        /// <summary>
        /// <see cref="MetadataObject"/>
        /// </summary>
        public override Objects Type
        {
            get { return Objects.ConnectorConfiguration; }
        }

        /// <summary>
        /// Returns Override, replacing MetadataObject's default of NotSupported.
        /// </summary>
        public override OverrideStyle OverrideStyle
        {
            get { return OverrideStyle.Override; }
        }
    }
}
