#region "Imports"

using System.Collections.Generic;
using System.Data.Linq.Mapping;
using Vision.Defs;
using Vision.Persistence;

#endregion "Imports"

namespace PrireNor.BusinessEntities.Forms
{
    /// <summary>
    /// Render action entity
    /// </summary>
    [Table(Name = "RENDERACTION")]
    public class RenderAction
    {
        #region "Private fields"

        /// <summary>
        /// Each action hangs off one render through IdRender and owns a list of targets.
        /// </summary>
        private int _id;
        private int _idRender;
        private string _description;
        private string _expression;
        private System.Guid _guid;
        private bool _resetAppearance;

        private MetadataDeploymentState _deploymentState;

        //Associations
        private List<RenderActionTarget> _targets;

        #endregion "Private fields"

        #region "Properties"

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        [Column(Name = "idRenderAction", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        /// <summary>
        /// Gets or sets the id render.
        /// </summary>
        /// <value>
        /// The id render.
        /// </value>
        [Column(Name = "idRender")]
        public int IdRender
        {
            get { return this._idRender; }
            set { this._idRender = value; }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        [Column(Name = "rdrActDescription")]
        public string Description
        {
            get { return this._description; }
            set { this._description = value; }
        }

        /// <summary>
        /// Gets or sets the expression.
        /// </summary>
        /// <value>
        /// The expression.
        /// </value>
        [Column(Name = "rdrActExpression", CanBeNull = false)]
        public string Expression
        {
            // Mapped with CanBeNull = false, so a null expression cannot be stored.
            get { return this._expression; }
            set { this._expression = value; }
        }

        /// <summary>
        /// Gets or sets the GUID.
        /// </summary>
        /// <value>
        /// The GUID.
        /// </value>
        [Column(Name = "guidRenderAction")]
        public System.Guid Guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [reset appearance].
        /// </summary>
        /// <value>
        /// <c>true</c> if [reset appearance]; otherwise, <c>false</c>.
        /// </value>
        [Column(Name = "rdrActResetAppearance", DbType = "TinyInt NOT NULL")]
        public bool ResetAppearance
        {
            // Declared as a TinyInt NOT NULL column and mapped to a bool, so only two values
            // round-trip.
            get { return _resetAppearance; }
            set { _resetAppearance = value; }
        }

        /// <summary>
        /// Gets or sets the state of the deployment.
        /// </summary>
        /// <value>
        /// The state of the deployment.
        /// </value>
        [Column(Name = "dplyRenderAction")]
        public MetadataDeploymentState DeploymentState
        {
            get { return this._deploymentState; }
            set { this._deploymentState = value; }
        }

        /// <summary>
        /// Gets the targets.
        /// </summary>
        [Association(OtherKey = "IdRenderAction")]
        public List<RenderActionTarget> Targets
        {
            // Joined on RenderActionTarget.IdRenderAction to this action's Id. Null until loaded
            // or assigned.
            get { return this._targets; }
            set { this._targets = value; }
        }

        #endregion "Properties"
    }
}
