/*
 * Maps one RENDERACTION row under LINQ to SQL: an action belongs to a Render through IdRender and
 * owns a list of RenderActionTarget rows that join back on IdRenderAction.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Forms
{
    [TableAttribute(Name = "RENDERACTION")]
    public class RenderAction
    {
        private int _id;
        private int _idRender;
        private string _description;
        private string _expression;
        private Guid _guid;
        private bool _resetAppearance;
        private MetadataState _deploymentState;
        /// <summary>
        /// No initializer, so Targets is null on a new RenderAction until it is assigned.
        /// </summary>
        private List<RenderActionTarget> _targets;

        [ColumnAttribute(Name = "idRenderAction", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [ColumnAttribute(Name = "idRender")]
        public int IdRender
        {
            get { return _idRender; }
            set { _idRender = value; }
        }

        [ColumnAttribute(Name = "rdrActDescription")]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// CanBeNull = false declares the expression column non-nullable in the mapping, unlike
        /// Description.
        /// </summary>
        [ColumnAttribute(Name = "rdrActExpression", CanBeNull = false)]
        public string Expression
        {
            get { return _expression; }
            set { _expression = value; }
        }

        [ColumnAttribute(Name = "guidRenderAction")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// The bool is stored in a tinyint column, as the DbType states, and that column is
        /// declared NOT NULL.
        /// </summary>
        [ColumnAttribute(Name = "rdrActResetAppearance", DbType = "TinyInt NOT NULL")]
        public bool ResetAppearance
        {
            get { return _resetAppearance; }
            set { _resetAppearance = value; }
        }

        [ColumnAttribute(Name = "dplyRenderAction")]
        public MetadataState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        /// <summary>
        /// ThisKey is omitted, so the join matches this entity's primary key, Id, against
        /// RenderActionTarget.IdRenderAction; RenderActionTarget.Action declares the same link from
        /// the other side.
        /// </summary>
        [AssociationAttribute(OtherKey = "IdRenderAction")]
        public List<RenderActionTarget> Targets
        {
            get { return _targets; }
            set { _targets = value; }
        }
    }
}
