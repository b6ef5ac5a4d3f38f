/*
 * Maps BAINTERFACEPARAMS rows for LINQ to SQL. Each row is one named parameter of an
 * InterfaceInstance, with its type text, entity input and output XPaths, optional schema and XSL
 * ids, an optional direction, a default value and a binary input schema. IdInterfaceInstance holds
 * the foreign key, and InterfaceInstance exposes the owning row through an association on the same
 * key. The properties only store their fields.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Integration
{
    #region InterfaceParameter

    [Table(Name = "BAINTERFACEPARAMS")]
    public class InterfaceParameter
    {
        #region Attributes

        private int _id;
        private int _idInterfaceInstance;
        private InterfaceInstance _interfaceInstance;
        private string _name;
        private string _parameterType;
        private string _entityOutputXPath;
        private string _entityInputXPath;
        private int? _idEntitySchema;
        private int? _idEntitySchemaXslOut;
        private int? _idEntitySchemaXslIn;
        private int? _baParamDirection;
        private string _defaultValue;
        private byte[] _inputSchema;
        private Guid _guid;

        #endregion Attributes

        #region Properties

        /// <summary>
        /// Database-generated key, filled in by LINQ to SQL after the insert.
        /// </summary>
        [Column(Name = "idInterfaceParams", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return _id;  }
            set { _id = value;  }
        }
        /// <summary>
        /// The foreign key to the owning instance. InterfaceInstance.Parameters names this member
        /// as its OtherKey, so renaming this property breaks that association.
        /// </summary>
        [Column(Name = "idInterfaceInstance")]
        public int IdInterfaceInstance
        {
            get { return _idInterfaceInstance;  }
            set { _idInterfaceInstance = value;  }
        }
        /// <summary>
        /// ThisKey and OtherKey name members, not columns: this parameter's IdInterfaceInstance is
        /// matched against InterfaceInstance.Id. The setter only stores the reference and does not
        /// change IdInterfaceInstance, so keep the two consistent.
        /// </summary>
        [Association(ThisKey = "IdInterfaceInstance", OtherKey = "Id")]
        public InterfaceInstance InterfaceInstance
        {
            get { return _interfaceInstance;  }
            set { _interfaceInstance = value;  }
        }
        /// <summary>
        /// Unlike the instance's names, paramName has no CanBeNull = false, so a parameter may be
        /// stored without a name.
        /// </summary>
        [Column(Name = "paramName")]
        public string Name
        {
            get { return _name;  }
            set { _name = value;  }
        }
        [Column(Name = "ParamType")]
        public string ParameterType
        {
            get { return _parameterType;  }
            set { _parameterType = value;  }
        }
        [Column(Name = "entityOutputXPath")]
        public string EntityOutputXPath
        {
            get { return _entityOutputXPath;  }
            set { _entityOutputXPath = value;  }
        } //Property entityOutputXPath
        [Column(Name = "entityInputXPath")]
        public string EntityInputXPath
        {
            get { return _entityInputXPath;  }
            set { _entityInputXPath = value;  }
        } //Property entityInputXPath
        [Column(Name = "idEntitySchema")]
        public int? IdEntitySchema
        {
            get { return _idEntitySchema;  }
            set { _idEntitySchema = value;  }
        }
        [Column(Name = "idEntitySchemaXslOut")]
        public int? IdEntitySchemaXslOut
        {
            get { return _idEntitySchemaXslOut;  }
            set { _idEntitySchemaXslOut = value;  }
        }
        [Column(Name = "idEntitySchemaXslIn")]
        public int? IdEntitySchemaXslIn
        {
            get { return _idEntitySchemaXslIn;  }
            set { _idEntitySchemaXslIn = value;  }
        }
        /// <summary>
        /// A nullable int, so a parameter may have no direction; the values are not interpreted in
        /// this class.
        /// </summary>
        [Column(Name = "BAParamDirection")]
        public int? BAParamDirection
        {
            get { return _baParamDirection;  }
            set { _baParamDirection = value;  }
        }
        [Column(Name = "defaultValue")]
        public string DefaultValue
        {
            get { return _defaultValue;  }
            set { _defaultValue = value;  }
        } //Property defaultValue
        [Column(Name = "inputSchema")]
        public byte[] InputSchema
        {
            get { return _inputSchema; }
            set { _inputSchema = value; }
        } //Property inputSchema

        [Column(Name = "guidInterfaceParams")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        #endregion Properties
    }
    #endregion InterfaceParameter
}
