#region "Imports"

using System;
using System.Data.Linq.Mapping;
using Vision.Defs;

#endregion "Imports"

namespace PrireNor.BusinessEntities.Forms
{
    /// <summary>
    /// Render validation
    /// </summary>
    [Table(Name = "RENDERVALIDATION")]
    public class RenderValidation
    {
        #region "Private Fields"

        //Primary key
        private int _id;

        /// <summary>
        /// A validation belongs to one render through IdRender. It pairs an expression with the
        /// message to show.
        /// </summary>
        private int _idRender;
        private string _description;
        private string _expression;
        private string _message;
        private System.Guid _guid;
        private bool _isServerValidation;

        private MetadataDeploymentState _deploymentState;

        #endregion "Private Fields"

        #region "Properties"

        /// <summary>
        /// Gets or sets the primary key.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        [Column(Name = "idRenderValidation", IsPrimaryKey = true, IsDbGenerated = true)]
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
        [Column(Name = "rdrValDescription")]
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
        [Column(Name = "rdrValExpression", CanBeNull = false)]
        public string Expression
        {
            get { return this._expression; }
            set { this._expression = value; }
        }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        [Column(Name = "rdrValMessage", CanBeNull = false)]
        public string Message
        {
            // Mapped with CanBeNull = false, so every validation must carry a message.
            get { return this._message; }
            set { this._message = value; }
        }

        /// <summary>
        /// Gets or sets the GUID.
        /// </summary>
        /// <value>
        /// The GUID.
        /// </value>
        [Column(Name = "guidRenderValidation")]
        public Guid Guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is server validation.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is server validation; otherwise, <c>false</c>.
        /// </value>
        [Column(Name = "rdrIsServerValidation")]
        public bool IsServerValidation
        {
            // Maps a bool column. True marks the rule as a server validation, false otherwise.
            get { return this._isServerValidation; }
            set { this._isServerValidation = value; }
        }

        /// <summary>
        /// Gets or sets the state of the deployment.
        /// </summary>
        /// <value>
        /// The state of the deployment.
        /// </value>
        [Column(Name = "dplyRenderValidation")]
        public MetadataDeploymentState DeploymentState
        {
            get { return this._deploymentState; }
            set { this._deploymentState = value; }
        }

        #endregion "Properties"
    }
}
