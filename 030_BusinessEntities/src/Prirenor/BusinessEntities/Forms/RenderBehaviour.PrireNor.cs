#region "Imports"

using System.Data.Linq.Mapping;
using Vision.Defs;

#endregion "Imports"

namespace PrireNor.BusinessEntities.Forms
{
    /// <summary>
    /// Render behaviour entity
    /// </summary>
    [Table(Name = "RENDERBEHAVIOUR")]
    public class RenderBehaviour
    {
        #region "Private Fields"

        //Primary key
        private int _id;

        /// <summary>
        /// A behaviour belongs to one render through IdRender. It pairs an expression with a
        /// command.
        /// </summary>
        private int _idRender;
        private string _description;
        private string _expression;
        private string _command;
        private System.Guid _guid;
        private bool _resetAppearance;

        private MetadataDeploymentState _deploymentState;

        #endregion "Private Fields"

        #region "Properties"

        /// <summary>
        /// Gets or sets the primary key.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        [Column(Name = "idRenderBehaviour", IsPrimaryKey = true, IsDbGenerated = true)]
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
        [Column(Name = "rdrBvrDescription")]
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
        [Column(Name = "rdrBvrExpression", CanBeNull = false)]
        public string Expression
        {
            // Expression and command are both non-null columns and must be set before saving.
            get { return this._expression; }
            set { this._expression = value; }
        }

        /// <summary>
        /// Gets or sets the command.
        /// </summary>
        /// <value>
        /// The command.
        /// </value>
        [Column(Name = "rdrBvrCommand", CanBeNull = false)]
        public string Command
        {
            get { return this._command; }
            set { this._command = value; }
        }

        /// <summary>
        /// Gets or sets the GUID.
        /// </summary>
        /// <value>
        /// The GUID.
        /// </value>
        [Column(Name = "guidRenderBehaviour")]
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
        [Column(Name = "rdrBvrResetAppearance", DbType = "TinyInt NOT NULL")]
        public bool ResetAppearance
        {
            // Declared as a TinyInt NOT NULL column and mapped to a bool, the same as on
            // RenderAction.
            get { return _resetAppearance; }
            set { _resetAppearance = value; }
        }

        /// <summary>
        /// Gets or sets the state of the deployment.
        /// </summary>
        /// <value>
        /// The state of the deployment.
        /// </value>
        [Column(Name = "dplyRenderBehaviour")]
        public MetadataDeploymentState DeploymentState
        {
            get { return this._deploymentState; }
            set { this._deploymentState = value; }
        }

        #endregion "Properties"
    }
}
