/*
 * Maps BAINTERFACEINSTANCE rows for LINQ to SQL. Each row describes one configured call to an
 * interface: names, input and output XPaths, optional schema and XSL entity ids, error-detection
 * settings, binary mappings, schemas and WSDL, and an optional REST service URL. Nullable ids let
 * an instance point optionally at a BA action, a transition or a task. Parameters holds its
 * InterfaceParameter rows, linked through each parameter's IdInterfaceInstance, and each parameter
 * links back through its own association. Every property only stores and returns its field.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Collections.Generic;
using System;

namespace Prirenor.BusinessEntities.Integration
{
	#region InterfaceInstance

	[Table(Name = "BAINTERFACEINSTANCE")]
	public class InterfaceInstance
	{

		#region Attributes

		/// <summary>
		/// Backs the database-generated key, which LINQ to SQL fills after the insert is submitted.
		/// </summary>
		private int _id;
		private string _name;
		private string _displayName;
		private int _idInterface;
		/// <summary>
		/// The three schema ids are nullable, so an instance may have no output schema and no XSL
		/// transform on either side.
		/// </summary>
		private int? _idEntitySchemaOutput;
		private int? _idEntitySchemaXslOutput;
		private int? _idEntitySchemaXslInput;
		private string _outputXPath;
		private string _inputXPath;
		private bool _saveResponse;
		/// <summary>
		/// The byte[] fields (schemas, mappings, WSDL, custom tables) hold raw binary content. The
		/// getters return the stored array itself, so changing it in place also changes the entity.
		/// </summary>
		private byte[] _errorSchema;
		private string _errorName;
		private string _errorXPath;
		private Guid _guid;
		private byte[] _responseSchema;
		/// <summary>
		/// ErrorXPathToCheck, ErrorXPathOp and ErrorValueToCheck are stored separately and are not
		/// interpreted in this class. The operator is a nullable int, so it may be absent.
		/// </summary>
		private string _errorXPathToCheck;
		private int? _errorXPathOp;
		private string _errorValueToCheck;
		private int? _BAAction;
		private int? _idTransition;
		private int? _idTask;
		private byte[] _outputMapping;
		private byte[] _inputMapping;
		private byte[] _wsdl;
		private byte[] _customOutputTable;
		private byte[] _customInputTable;
		private MetadataState _deploymentState;
		private string _restServiceURL;
		private byte[] _queryMapping;
		private Guid? _guidRuleToManageError;
		/// <summary>
		/// Unlike the list fields of the other entities, this one starts null, so Parameters on a
		/// new instance must be checked or assigned before use.
		/// </summary>
		private List<InterfaceParameter> _parameters;

		#endregion

		#region Properties

		[Column(Name = "idInterfaceInstance", IsPrimaryKey = true, IsDbGenerated = true)]
		public int Id
		{
			get { return _id;  }
			set { _id = value;  }
		}
		
		/// <summary>
		/// Name and DisplayName are non-null columns and must be set before an insert.
		/// </summary>
		[Column(Name = "intInstName", CanBeNull = false)]
		public string Name
		{
			get { return _name;  }
			set { _name = value;  }
		}
		
		[Column(Name = "intInstDisplayName", CanBeNull = false)]
		public string DisplayName
		{
			get { return _displayName;  }
			set { _displayName = value;  }
		}
		
		[Column(Name = "idInterface")]
		public int IdInterface
		{
			get { return _idInterface;  }
			set { _idInterface = value;  }
		}
		
		[Column(Name = "idEntitySchemaOutput")]
		public int? IdEntitySchemaOutput
		{
			get { return _idEntitySchemaOutput;  }
			set { _idEntitySchemaOutput = value;  }
		}
		
		[Column(Name = "idEntitySchemaXslOutput")]
		public int? IdEntitySchemaXslOutput
		{
			get { return _idEntitySchemaXslOutput;  }
			set { _idEntitySchemaXslOutput = value;  }
		}
		
		[Column(Name = "idEntitySchemaXslInput")]
		public int? IdEntitySchemaXslInput
		{
			get { return _idEntitySchemaXslInput;  }
			set { _idEntitySchemaXslInput = value;  }
		}
		
		[Column(Name = "intInstOutputXPath")]
		public string OutputXPath
		{
			get { return _outputXPath;  }
			set { _outputXPath = value;  }
		}
		
		[Column(Name = "intInstInputXPath")]
		public string InputXPath
		{
			get { return _inputXPath;  }
			set { _inputXPath = value;  }
		}
		
		[Column(Name = "intInstSaveResponse")]
		public bool SaveResponse
		{
			get { return _saveResponse;  }
			set { _saveResponse = value;  }
		}
		
		[Column(Name = "intInstErrorSchema")]
		public byte[] ErrorSchema
		{
			get { return _errorSchema;  }
			set { _errorSchema = value;  }
		}
		
		[Column(Name = "intInstErrorName")]
		public string ErrorName
		{
			get { return _errorName;  }
			set { _errorName = value;  }
		}
		
		[Column(Name = "intInstErrorXPath")]
		public string ErrorXPath
		{
			get { return _errorXPath;  }
			set { _errorXPath = value;  }
		}

		/// <summary>
		/// A nullable Guid, so leaving it null stores no rule reference in the column.
		/// </summary>
		[Column(Name = "guidRuleToManageError")]
		public Guid? GuidRuleToManageError
		{
			get { return _guidRuleToManageError; }
			set { _guidRuleToManageError = value; }
		}

		[Column(Name = "guidBAInterfaceInstance")]
		public Guid Guid
		{
			get { return _guid;  }
			set { _guid = value;  }
		}
		
		[Column(Name = "intInstResponseSchema")]
		public byte[] ResponseSchema
		{
			get { return _responseSchema;  }
			set { _responseSchema = value;  }
		}
		
		[Column(Name = "intInstErrorXPathToCheck")]
		public string ErrorXPathToCheck
		{
			get { return _errorXPathToCheck;  }
			set { _errorXPathToCheck = value;  }
		}
		
		[Column(Name = "intInstErrorXPathOp")]
		public int? ErrorXPathOp
		{
			get { return _errorXPathOp;  }
			set { _errorXPathOp = value;  }
		}
		
		[Column(Name = "intInstErroValueToCheck")]
		public string ErrorValueToCheck
		{
			get { return _errorValueToCheck;  }
			set { _errorValueToCheck = value;  }
		}
		
		[Column(Name = "BAAction")]
		public int? BAAction
		{
			get { return _BAAction;  }
			set { _BAAction = value;  }
		}
		
		[Column(Name = "idTransition")]
		public int? IdTransition
		{
			get { return _idTransition;  }
			set { _idTransition = value;  }
		}
		
		[Column(Name = "idTask")]
		public int? IdTask
		{
			get { return _idTask;  }
			set { _idTask = value;  }
		}
		
		[Column(Name = "OutputMapping")]
		public byte[] OutputMapping
		{
			get { return _outputMapping;  }
			set { _outputMapping = value;  }
		}
		
		[Column(Name = "InputMapping")]
		public byte[] InputMapping
		{
			get { return _inputMapping;  }
			set { _inputMapping = value;  }
		}
		
		[Column(Name = "WSDL")]
		public byte[] WSDL
		{
			get { return _wsdl;  }
			set { _wsdl = value;  }
		}
		
		/// <summary>
		/// Typed as MetadataState, the same type the localisation entities use for their
		/// deployment-state columns.
		/// </summary>
		[Column(Name = "dplyBAInterfaceInstance")]
		public MetadataState DeploymentState
		{
			get { return _deploymentState;  }
			set { _deploymentState = value;  }
		}		
		
		[Column(Name = "OutputCustomTable")]
		public byte[] OutputCustomTable
		{
			get { return _customOutputTable; }
			set { _customOutputTable = value; }
		}
		
		[Column(Name = "InputCustomTable")]
		public byte[] InputCustomTable
		{
			get { return _customInputTable;  }
			set { _customInputTable = value;  }
		}

		/// <summary>
		/// OtherKey names the InterfaceParameter member IdInterfaceInstance, so a parameter belongs
		/// to the instance whose Id equals that value.
		/// </summary>
		[Association(OtherKey = "IdInterfaceInstance")]
		public List<InterfaceParameter> Parameters
        {
			get { return _parameters; }
			set { _parameters = value; }
		}

		[Column(Name = "RESTServiceURL")]
		public string RESTServiceURL
		{
			get { return _restServiceURL; }
			set { _restServiceURL = value; }
		}

		[Column(Name = "QueryParamsMapping")]
		public byte[] QueryParamsMapping
		{
			get { return _queryMapping; }
			set { _queryMapping = value; }
		}

		#endregion Properties
	}
	#endregion InterfaceInstance
}
