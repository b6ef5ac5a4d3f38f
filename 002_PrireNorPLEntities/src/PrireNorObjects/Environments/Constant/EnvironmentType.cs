/*
 * Defines the fixed set of environment types that match rows of the EnvironmentType table, which
 * is tagged as constant content. The constructor is private, so the nine static readonly instances
 * are the only objects of this class. Each instance pairs a numeric id and a name with an
 * EnvironmentTypeDefinition value. On first read, the Constants property builds a dictionary from
 * id to instance, so a stored idEnvType can be turned back into the shared instance.
 */
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.Commons.Collections;
namespace PrireNor.PL.Entities.PrireNorObjects.Environments.Constant 
{
	[TableAttribute(@"EnvironmentType", TableContentType.Constant)]
	public class EnvironmentType
	{
		/// <summary>
		/// Stays null until Constants is first read. Static readonly fields are initialized before
		/// any static member is used, so every instance added in the getter already exists.
		/// </summary>
		private static CDictionary<int, EnvironmentType> _constants;
		public static CDictionary<int, EnvironmentType> Constants { 
			get { 
				if (_constants == null){
					_constants = new CDictionary<int, EnvironmentType>();
					// Keys are each instance's own Id, so Constants[5] yields Staging, and ids 1
					// through 9 each map to exactly one instance.
					_constants.Add(Development.Id, Development);
					_constants.Add(DevelopmentOffline.Id, DevelopmentOffline);
					_constants.Add(Test.Id, Test);
					_constants.Add(Synchronization.Id, Synchronization);
					_constants.Add(Staging.Id, Staging);
					_constants.Add(Mirror.Id, Mirror);
					_constants.Add(ProductionMetadata.Id, ProductionMetadata);
					_constants.Add(Production.Id, Production);
					_constants.Add(Upgrade.Id, Upgrade);
				}
				return _constants; 
			} 
		}
		public static readonly EnvironmentType Development = new EnvironmentType(1, "Development", EnvironmentTypeDefinition.Development);
		public static readonly EnvironmentType DevelopmentOffline = new EnvironmentType(2, "DevelopmentOffline", EnvironmentTypeDefinition.DevelopmentOffline);
		public static readonly EnvironmentType Test = new EnvironmentType(3, "Test", EnvironmentTypeDefinition.Test);
		public static readonly EnvironmentType Synchronization = new EnvironmentType(4, "Synchronization", EnvironmentTypeDefinition.Synchronization);
		public static readonly EnvironmentType Staging = new EnvironmentType(5, "Staging", EnvironmentTypeDefinition.Staging);
		public static readonly EnvironmentType Mirror = new EnvironmentType(6, "Mirror", EnvironmentTypeDefinition.Mirror);
		public static readonly EnvironmentType ProductionMetadata = new EnvironmentType(7, "ProductionMetadata", EnvironmentTypeDefinition.ProductionMetadata);
		public static readonly EnvironmentType Production = new EnvironmentType(8, "Production", EnvironmentTypeDefinition.Production);
		public static readonly EnvironmentType Upgrade = new EnvironmentType(9, "Upgrade", EnvironmentTypeDefinition.Upgrade);

		private int _id;
		private string _envTypeName;
		private EnvironmentTypeDefinition _type;

		#region Properties

		[ColumnAttribute("idEnvType", CanBeNull = false)]
		public int Id
		{
			get{ return _id; }
		}
		[ColumnAttribute("envTypeName", CanBeNull = false)]
		public string EnvTypeName
		{
			get{ return _envTypeName; }
		}

		/// <summary>
		/// Unlike Id and EnvTypeName, this property carries no ColumnAttribute.
		/// </summary>
		public EnvironmentTypeDefinition Type
		{
			get{ return _type;}
		}

		#endregion 

		/// <summary>
		/// Private, so no instances beyond the static fields can be created; the fields are set
		/// only here and exposed through getters alone.
		/// </summary>
		private EnvironmentType( int idEnvType, string envTypeName, EnvironmentTypeDefinition type)
		{
			_id = idEnvType;
			_envTypeName = envTypeName;
			_type = type;
		}
	}
}
