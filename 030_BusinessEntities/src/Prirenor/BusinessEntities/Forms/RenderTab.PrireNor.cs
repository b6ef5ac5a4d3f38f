#region "Imports"

using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using PrireNor.BusinessEntities.Globalization;
using Vision.Defs;

#endregion "Imports"

namespace PrireNor.BusinessEntities.Forms
{
    /// <summary>
    /// Render tab entity
    /// </summary>
    [Table(Name = "RENDERTAB")]
    public class RenderTab
    {
        #region "Private Fields"

        //Primary key
        private int _id;

        /// <summary>
        /// Unlike RenderGroup, the tab name setter has no length check.
        /// </summary>
        private string _name;
        private string _displayName;
        private string _description;
        private string _helpText;
        /// <summary>
        /// Nullable; tabs with no order have no position value.
        /// </summary>
        private int? _displayOrder;
        private System.Guid _guid;

        private MetadataDeploymentState _deploymentState;

        //Associations
        private List<LocalizationResourceMDData> _localizationresources;

        #endregion "Private Fields"

        #region "Properties"

        /// <summary>
        /// Gets or sets the primary key.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        [Column(Name = "idRenderTab", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [Column(Name = "rdrTabName", CanBeNull = false)]
        public string Name
        {
            // Mapped with CanBeNull = false, so a null name cannot be stored, though the setter
            // accepts one.
            get { return this._name; }
            set { this._name = value; }
        }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        [Column(Name = "rdrTabDisplayName", CanBeNull = false)]
        public string DisplayName
        {
            get { return this._displayName; }
            set { this._displayName = value; }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        [Column(Name = "rdrTabDescription")]
        public string Description
        {
            get { return this._description; }
            set { this._description = value; }
        }

        /// <summary>
        /// Gets or sets the help text.
        /// </summary>
        /// <value>
        /// The help text.
        /// </value>
        [Column(Name = "rdrTabHelpText")]
        public string HelpText
        {
            get { return this._helpText; }
            set { this._helpText = value; }
        }

        /// <summary>
        /// Gets or sets the display order.
        /// </summary>
        /// <value>
        /// The display order.
        /// </value>
        [Column(Name = "rdrTabDisplayOrder")]
        public int? DisplayOrder
        {
            get { return this._displayOrder; }
            set { this._displayOrder = value; }
        }

        /// <summary>
        /// Gets or sets the GUID.
        /// </summary>
        /// <value>
        /// The GUID.
        /// </value>
        [Column(Name = "guidRenderTab")]
        public System.Guid Guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }

        /// <summary>
        /// Gets or sets the state of the deployment.
        /// </summary>
        /// <value>
        /// The state of the deployment.
        /// </value>
        [Column(Name = "dplyRenderTab")]
        public MetadataDeploymentState DeploymentState
        {
            get { return this._deploymentState; }
            set { this._deploymentState = value; }
        }

        /// <summary>
        /// Gets or sets the localization resources.
        /// </summary>
        /// <value>
        /// The localization resources.
        /// </value>
        [Association(ThisKey = "idRenderTab", OtherKey = "idSurrogateKey")]
        public List<LocalizationResourceMDData> LocalizationResources
        {
            get { return _localizationresources; }
            set { _localizationresources = value; }
        }

        #endregion "Properties"
    }
}
