/*
 * Maps one USERFIELDPARAMETERS row: a named parameter that belongs to a UserField through
 * IdUserField and has its own Guid and deployment state.
 */
using System;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Forms
{
    /// <summary>
    /// The table name is plural while the class name is singular; the mapping uses the name given
    /// in TableAttribute.
    /// </summary>
    [TableAttribute(Name = "USERFIELDPARAMETERS")]
    public class UserFieldParameter
    {
        private int _id;
        private int _idUserField;
        private string _name;
        private Guid _guid;
        private MetadataState _deploymentState;

        public UserFieldParameter()
        {
        }

        [ColumnAttribute(Name = "idUserFieldParameters", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [ColumnAttribute(Name = "idUserField")]
        public int IdUserField
        {
            get { return _idUserField; }
            set { _idUserField = value; }
        }

        /// <summary>
        /// Declared non-nullable in the mapping, so every parameter row needs a name.
        /// </summary>
        [ColumnAttribute(Name = "userFieldParamName", CanBeNull = false)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [ColumnAttribute(Name = "guidUserFieldParameters")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        [ColumnAttribute(Name = "dplyUserFieldParameters")]
        public MetadataState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }
    }
}
