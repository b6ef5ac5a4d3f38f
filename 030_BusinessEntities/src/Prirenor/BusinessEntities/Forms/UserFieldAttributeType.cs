/*
 * Maps one USERFIELDATTRIBUTETYPE row, which attaches an EDataType value to a UserField through
 * IdUserField.
 */
using System;
using System.Data.Linq.Mapping;
using Prirenor.DA.Defs;

namespace Prirenor.BusinessEntities.Forms
{
    [TableAttribute(Name = "USERFIELDATTRIBUTETYPE")]
    public class UserFieldAttributeType
    {
        private int _id;
        private int _idUserField;
        private EDataType _type;
        private Guid _guid;
        private MetadataState _deploymentState;


        /// <summary>
        /// A parameterless constructor that LINQ to SQL uses when it materializes rows.
        /// </summary>
        public UserFieldAttributeType()
        {
        }

        [ColumnAttribute(Name = "idUserFieldAttributeType", IsDbGenerated = true, IsPrimaryKey = true)]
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
        /// The idAttributeType column is read straight into the EDataType enum, so stored numbers
        /// need to correspond to that enum's values.
        /// </summary>
        [ColumnAttribute(Name = "idAttributeType")]
        public EDataType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        [ColumnAttribute(Name = "guidUserFieldAttributeType")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        [ColumnAttribute(Name = "dplyUserFieldAttributeType")]
        public MetadataState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }
    }
}
