/*
 * Maps one RENDERACTIONTARGET row: each target belongs to a RenderAction through IdRenderAction
 * and carries a path, a command and an optional group id. Its Action property is the reverse of
 * RenderAction.Targets and joins IdRenderAction to RenderAction.Id.
 */
using System;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Forms
{
    [TableAttribute(Name = "RENDERACTIONTARGET")]
    public class RenderActionTarget
    {
        private int _id;
        private string _target;
        private int _idRenderAction;
        private int? _idGroup;
        private string _command;
        private Guid _guid;
        private MetadataState _deploymentState;
        private RenderAction _Action;

        [ColumnAttribute(Name = "idRenderActionTarget", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [ColumnAttribute(Name = "idRenderAction")]
        public int IdRenderAction
        {
            get { return _idRenderAction; }
            set { _idRenderAction = value; }
        }

        /// <summary>
        /// Target maps to rdrActTgtPath, so the property name and the column name differ.
        /// </summary>
        [ColumnAttribute(Name = "rdrActTgtPath")]
        public string Target
        {
            get { return _target; }
            set { _target = value; }
        }

        /// <summary>
        /// An optional group id, where null stores NULL; no association is declared for it, so it
        /// is never resolved to an object here.
        /// </summary>
        [ColumnAttribute(Name = "idGroup")]
        public int? IdGroup
        {
            get { return _idGroup; }
            set { _idGroup = value; }
        }

        /// <summary>
        /// Command is declared non-nullable in the mapping, while Target is not.
        /// </summary>
        [ColumnAttribute(Name = "rdrActTgtCommand", CanBeNull = false)]
        public string Command
        {
            get { return _command; }
            set { _command = value; }
        }

        [ColumnAttribute(Name = "guidRenderActionTarget")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        [ColumnAttribute(Name = "dplyRenderActionTarget")]
        public MetadataState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        [AssociationAttribute(ThisKey = "IdRenderAction", OtherKey = "Id")]
        public RenderAction Action
        {
            get { return _Action; }
            set { _Action = value; }
        }
    }
}
