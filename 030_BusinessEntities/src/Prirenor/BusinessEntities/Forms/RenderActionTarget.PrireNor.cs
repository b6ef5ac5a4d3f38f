#region "Imports"

using System.Data.Linq.Mapping;
using Vision.Defs;

#endregion "Imports"

namespace PrireNor.BusinessEntities.Forms
{
    /// <summary>
    /// Render action target entity
    /// </summary>
    [Table(Name = "RENDERACTIONTARGET")]
    public class RenderActionTarget
    {
        #region "Private Fields"

        //Primary key
        private int _id;

        /// <summary>
        /// Each target belongs to one action through IdRenderAction. It names a path and a command
        /// to apply.
        /// </summary>
        private string _target;
        private int _idRenderAction;
        private int? _idGroup;
        private string _command;
        private System.Guid _guid;

        private MetadataDeploymentState _deploymentState;

        //Associations
        private RenderAction _Action;

        #endregion "Private Fields"

        #region "Properties"

        /// <summary>
        /// Gets or sets the primary key.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        [Column(Name = "idRenderActionTarget", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        /// <summary>
        /// Gets or sets the id render action.
        /// </summary>
        /// <value>
        /// The id render action.
        /// </value>
        [Column(Name = "idRenderAction")]
        public int IdRenderAction
        {
            get { return this._idRenderAction; }
            set { this._idRenderAction = value; }
        }

        /// <summary>
        /// Gets or sets the target.
        /// </summary>
        /// <value>
        /// The target.
        /// </value>
        [Column(Name = "rdrActTgtPath")]
        public string Target
        {
            get { return this._target; }
            set { this._target = value; }
        }

        /// <summary>
        /// Gets or sets the id group.
        /// </summary>
        /// <value>
        /// The id group.
        /// </value>
        [Column(Name = "idGroup")]
        public int? IdGroup
        {
            // Optional group reference; null when the target names no group.
            get { return this._idGroup; }
            set { this._idGroup = value; }
        }

        /// <summary>
        /// Gets or sets the command.
        /// </summary>
        /// <value>
        /// The command.
        /// </value>
        [Column(Name = "rdrActTgtCommand", CanBeNull = false)]
        public string Command
        {
            // Mapped with CanBeNull = false, so every target must carry a command.
            get { return this._command; }
            set { this._command = value; }
        }

        /// <summary>
        /// Gets or sets the GUID.
        /// </summary>
        /// <value>
        /// The GUID.
        /// </value>
        [Column(Name = "guidRenderActionTarget")]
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
        [Column(Name = "dplyRenderActionTarget")]
        public MetadataDeploymentState DeploymentState
        {
            get { return this._deploymentState; }
            set { this._deploymentState = value; }
        }

        /// <summary>
        /// Gets or sets the render action.
        /// </summary>
        /// <value>
        /// The render action.
        /// </value>
        [Association(ThisKey = "IdRenderAction", OtherKey = "Id")]
        public RenderAction Action
        {
            // Back reference that follows IdRenderAction to RenderAction.Id. It mirrors the
            // Targets list on the action.
            get { return this._Action; }
            set { this._Action = value; }
        }

        #endregion "Properties"
    }
}
