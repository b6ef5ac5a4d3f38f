/*
 * Maps one row of BAAUTHOBJECTTYPE, a lookup row with a generated id, a name and a table name. It
 * also lists the AuthorizationConfiguration rows whose ObjectType refers to it, so a type and its
 * configurations can be reached from either end.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Collections.Generic;

namespace Prirenor.BusinessEntities.Security
{
	#region BAAUTHOBJECTTYPE

	[global::System.Data.Linq.Mapping.TableAttribute(Name = "BAAUTHOBJECTTYPE")]
    public class AuthorizationObjectType
	{
		#region Declarations

        private int _id;

        private string _name;

        private string _tableName;

        private List<AuthorizationConfiguration> _authorizationConfigurations;

		#endregion

		#region Properties

        /// <summary>
        /// Database-generated key; AuthorizationConfiguration.ObjectType stores this value to point
        /// at the row.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "idBAAuthObjectType", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "authObjTypeName")]
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        /// <summary>
        /// Held as text only; nothing in this class uses it to reach that table.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "authObjTypeTableName")]
        public string TableName
        {
            get
            {
                return this._tableName;
            }
            set
            {
                this._tableName = value;
            }
        }

		#endregion

		#region Associations

        /// <summary>
        /// With only OtherKey set, LINQ to SQL matches each configuration's ObjectType against this
        /// type's Id. The reverse side is AuthorizationConfiguration.AuthorizationObjectType.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(OtherKey = "ObjectType")]
        public List<AuthorizationConfiguration> AuthorizationConfigurations
        {
            get
            {
                return this._authorizationConfigurations;
            }
            set
            {
                this._authorizationConfigurations = value;
            }
        }

		#endregion
	}

	#endregion
}
