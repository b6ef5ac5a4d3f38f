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
    /// Render group entity
    /// </summary>
    [Table(Name = "RENDERGROUP")]
    public class RenderGroup
    {
        #region "Private Fields"

        //Primary key
        private int _id;

        /// <summary>
        /// Name is limited to 50 characters by the setter below. DisplayName has no such check.
        /// </summary>
        private string _name;
        private string _displayName;
        private string _description;
        private string _helpText;
        /// <summary>
        /// Nullable; groups with no order have no position value.
        /// </summary>
        private int? _order;
        /// <summary>
        /// Lets groups nest. Null marks a top-level group.
        /// </summary>
        private int? _idParentGroup;
        private System.Guid _guid;

        private MetadataDeploymentState _deploymentState;

        //Associations
        private List<LocalizationResourceMDData> _localizationresources;

        #endregion "Private Fields"

        #region "Properties"

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        [Column(Name = "idRenderGroup", IsPrimaryKey = true, IsDbGenerated = true)]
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
        /// <exception cref="System.Exception">render group name allow upto 50 characters</exception>
        [Column(Name = "rdrGrpName", CanBeNull = false)]
        public string Name
        {
            get { return this._name; }
            set
            {
                // Null passes this check even though the column is mapped with CanBeNull = false.
                // The limit is inclusive, so a 50-character name is accepted and a 51-character
                // name throws.
                if (value != null && value.Length > 50)
                {
                    // Throws a plain Exception, so callers cannot catch it by a narrower type.
                    throw new Exception("render group name allow upto 50 characters");
                }
                // The field is only assigned after the length check passes; a rejected value
                // leaves the old name in place.
                this._name = value;
            }
        }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        [Column(Name = "rdrGrpDisplayName", CanBeNull = false)]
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
        [Column(Name = "rdrGrpDescription")]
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
        [Column(Name = "rdrGrpHelpText")]
        public string HelpText
        {
            get { return this._helpText; }
            set { this._helpText = value; }
        }

        /// <summary>
        /// Gets or sets the order.
        /// </summary>
        /// <value>
        /// The order.
        /// </value>
        [Column(Name = "rdrGrpDisplayOrder")]
        public int? Order
        {
            get { return this._order; }
            set { this._order = value; }
        }

        /// <summary>
        /// Gets or sets the id parent group.
        /// </summary>
        /// <value>
        /// The id parent group.
        /// </value>
        [Column(Name = "idRdrGrpParent")]
        public int? IdParentGroup
        {
            get { return this._idParentGroup; }
            set { this._idParentGroup = value; }
        }

        /// <summary>
        /// Gets or sets the GUID.
        /// </summary>
        /// <value>
        /// The GUID.
        /// </value>
        [Column(Name = "guidRenderGroup")]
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
        [Column(Name = "dplyRenderGroup")]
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
        [Association(ThisKey = "idRenderGroup", OtherKey = "idSurrogateKey")]
        public List<LocalizationResourceMDData> LocalizationResources
        {
            get { return _localizationresources; }
            set { _localizationresources = value; }
        }

        #endregion "Properties"
    }
}
