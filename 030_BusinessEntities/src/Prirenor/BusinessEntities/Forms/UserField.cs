/*
 * Maps one USERFIELD row under LINQ to SQL. The row holds a name, a description, code in two
 * string columns (plain and JSON), an optional context entity id, a Guid and a deployment state.
 * UserFieldAttributeType and UserFieldParameter rows point back to it through their IdUserField
 * columns. This class declares no association to them, so they must be queried separately.
 */
using System;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Forms
{
    /// <summary>
    /// Represents a store procedure (store procedure) used in expressions
    /// </summary>
    [TableAttribute(Name = "USERFIELD")]
    public class UserField
    {
        private int _id;
        private string _name;
        private string _description;
        private string _code;
        private string _codeJson;
        private Guid _guid;
        private int? _idContextEntity;
        private MetadataState _deploymentState;

        /// <summary>
        /// An explicit parameterless constructor, which LINQ to SQL uses to create entities when it
        /// materializes rows; it leaves every field at its default.
        /// </summary>
        public UserField()
        {
        }

        /// <summary>
        /// The database generates this primary key on insert.
        /// </summary>
        [ColumnAttribute(Name = "idUserField", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Gets/Sets the UserFieldName
        /// </summary>
        [ColumnAttribute(Name = "userFieldName")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Gets/Sets the Description
        /// </summary>
        [ColumnAttribute(Name = "userFieldDescription")]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Gets/Sets the Code
        /// </summary>
        [ColumnAttribute(Name = "userFieldCode")]
        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }

        /// <summary>
        /// Gets/Sets the Code as JSON
        /// </summary>
        [ColumnAttribute(Name = "userFieldCodeJson")]
        public string CodeJson
        {
            get { return _codeJson; }
            set { _codeJson = value; }
        }

        [ColumnAttribute(Name = "guidUserField")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Optional, and null stores NULL in idContextEnt; no association is declared, so only the
        /// id is available here.
        /// </summary>
        [ColumnAttribute(Name = "idContextEnt")]
        public int? IdContextEntity
        {
            get { return _idContextEntity; }
            set { _idContextEntity = value; }
        }

        [ColumnAttribute(Name = "dplyUserField")]
        public MetadataState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }
    }
}
