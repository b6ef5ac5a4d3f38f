/*
 * Maps one RENDERBEHAVIOUR row: a behaviour belongs to a Render through IdRender and stores an
 * expression, a command and a reset flag. Its shape is close to RenderAction, but it keeps its
 * command on the row itself rather than in a list of targets, and it declares no navigation
 * properties.
 */
using System;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Forms
{
    [TableAttribute(Name = "RENDERBEHAVIOUR")]
    public class RenderBehaviour
    {
        private int _id;
        private int _idRender;
        private string _description;
        private string _expression;
        private string _command;
        private Guid _guid;
        private bool _resetAppearance;
        private MetadataState _deploymentState;

        [ColumnAttribute(Name = "idRenderBehaviour", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Render.Behaviours reaches these rows by matching this value to Render.Id.
        /// </summary>
        [ColumnAttribute(Name = "idRender")]
        public int IdRender
        {
            get { return _idRender; }
            set { _idRender = value; }
        }

        [ColumnAttribute(Name = "rdrBvrDescription")]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        [ColumnAttribute(Name = "rdrBvrExpression", CanBeNull = false)]
        public string Expression
        {
            get { return _expression; }
            set { _expression = value; }
        }

        /// <summary>
        /// Expression and Command are both declared non-nullable in the mapping, while Description
        /// may be null.
        /// </summary>
        [ColumnAttribute(Name = "rdrBvrCommand", CanBeNull = false)]
        public string Command
        {
            get { return _command; }
            set { _command = value; }
        }

        [ColumnAttribute(Name = "guidRenderBehaviour")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// The bool is held in a tinyint NOT NULL column, as the DbType declares.
        /// </summary>
        [ColumnAttribute(Name = "rdrBvrResetAppearance", DbType = "TinyInt NOT NULL")]
        public bool ResetAppearance
        {
            get { return _resetAppearance; }
            set { _resetAppearance = value; }
        }

        [ColumnAttribute(Name = "dplyRenderBehaviour")]
        public MetadataState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }
    }
}
