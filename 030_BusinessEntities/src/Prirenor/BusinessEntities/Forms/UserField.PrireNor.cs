/*
 * Maps three LINQ to SQL tables for user-defined fields. UserField holds a field's name,
 * description, code and a JSON form of that code. UserFieldAttributeType and UserFieldParameter
 * each refer back to a UserField through the plain integer IdUserField, one adding typed attribute
 * entries and the other named parameters. No Association is declared between the three, so a
 * caller loads a field's attributes or parameters by filtering on IdUserField itself. Each class
 * has a database-generated integer key, a Guid column and a MetadataDeploymentState column.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using Vision.Defs;

namespace PrireNor.BusinessEntities.Forms
{
    /// <summary>
    /// Table Entity Class
    /// </summary>
    [Table(Name = "USERFIELD")]
    public class UserField
    {
        /// <summary>
        /// The idUserField column is IsDbGenerated, so LINQ to SQL leaves _id out of the INSERT and
        /// writes the database's value back into it after SubmitChanges; any value set beforehand
        /// is not used as the key.
        /// </summary>
        private int _id;
        private string _name;
        private string _description;
        private string _code;
        private string _codeJson;
        private Guid _guid;
        /// <summary>
        /// Nullable, so a field with no context entity is stored as NULL in idContextEnt rather
        /// than as 0.
        /// </summary>
        private int? _idContextEntity;
        private MetadataDeploymentState _deploymentState;

        /// <summary>
        /// Identity
        /// </summary>
        [Column(Name = "idUserField", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get
            {
                return _id;
            }

            set
            {
                _id = value;
            }
        }

        [Column(Name = "userFieldName")]
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
            }
        }

        [Column(Name = "userFieldDescription")]
        public string Description
        {
            get
            {
                return _description;
            }

            set
            {
                _description = value;
            }
        }

        /// <summary>
        /// Code and CodeJson are independent columns whose setters only store the value; nothing
        /// here derives one from the other, so a caller that changes one must update the other
        /// itself.
        /// </summary>
        [Column(Name = "userFieldCode")]
        public string Code
        {
            get
            {
                return _code;
            }

            set
            {
                _code = value;
            }
        }

        [Column(Name = "userFieldCodeJson")]
        public string CodeJson
        {
            get
            {
                return _codeJson;
            }

            set
            {
                _codeJson = value;
            }
        }

        [Column(Name = "guidUserField")]
        public Guid Guid
        {
            get
            {
                return _guid;
            }

            set
            {
                _guid = value;
            }
        }

        [Column(Name = "idContextEnt")]
        public int? IdContextEntity
        {
            get
            {
                return _idContextEntity;
            }

            set
            {
                _idContextEntity = value;
            }
        }

        /// <summary>
        /// Stored in dplyUserField; like the other entities in this namespace, the row carries its
        /// deployment state alongside its Guid.
        /// </summary>
        [Column(Name = "dplyUserField")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }
    }
}

namespace PrireNor.BusinessEntities.Forms
{

    /// <summary>
    /// Table Entity Class
    /// </summary>
    [Table(Name = "USERFIELDATTRIBUTETYPE")]
    public class UserFieldAttributeType
    {
        /// <summary>
        /// Each USERFIELDATTRIBUTETYPE row belongs to one UserField through _idUserField; nothing
        /// in this class limits how many rows share the same field.
        /// </summary>
        private int _id;
        private int _idUserField;
        private EDataType _type;
        private Guid _guid;
        private MetadataDeploymentState _deploymentState;

        [Column(Name = "idUserFieldAttributeType", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get
            {
                return _id;
            }

            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// A non-nullable int, so every attribute row must name a field; the link is by value only
        /// and is not checked here.
        /// </summary>
        [Column(Name = "idUserField")]
        public int IdUserField
        {
            get
            {
                return _idUserField;
            }

            set
            {
                _idUserField = value;
            }
        }

        /// <summary>
        /// The property is named Type but is stored in the idAttributeType column, so LINQ queries
        /// use Type while raw SQL must use idAttributeType.
        /// </summary>
        [Column(Name = "idAttributeType")]
        public EDataType Type
        {
            get
            {
                return _type;
            }

            set
            {
                _type = value;
            }
        }

        [Column(Name = "guidUserFieldAttributeType")]
        public Guid Guid
        {
            get
            {
                return _guid;
            }

            set
            {
                _guid = value;
            }
        }

        [Column(Name = "dplyUserFieldAttributeType")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }
    }
}

namespace PrireNor.BusinessEntities.Forms
{

    /// <summary>
    /// Table Entity Class
    /// </summary>
    [Table(Name = "USERFIELDPARAMETERS")]
    public class UserFieldParameter
    {
        /// <summary>
        /// Each USERFIELDPARAMETERS row is a named parameter of one UserField, joined by
        /// _idUserField in the same way as the attribute types.
        /// </summary>
        private int _id;
        private int _idUserField;
        private string _name;
        private Guid _guid;
        private MetadataDeploymentState _deploymentState;
        /// <summary>
        /// Identity
        /// </summary>
        [Column(Name = "idUserFieldParameters", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get
            {
                return _id;
            }

            set
            {
                _id = value;
            }
        }

        [Column(Name = "idUserField")]
        public int IdUserField
        {
            get
            {
                return _idUserField;
            }

            set
            {
                _idUserField = value;
            }
        }

        /// <summary>
        /// Declared CanBeNull = false, unlike UserField.Name, so LINQ to SQL treats
        /// userFieldParamName as a required column and a parameter needs a name before it is
        /// inserted.
        /// </summary>
        [Column(Name = "userFieldParamName", CanBeNull = false)]
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
            }
        }

        [Column(Name = "guidUserFieldParameters")]
        public Guid Guid
        {
            get
            {
                return _guid;
            }

            set
            {
                _guid = value;
            }
        }

        [Column(Name = "dplyUserFieldParameters")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }
    }
}
