using PrireNor.PL.Entities.PrireNorObjects.SchemaDictionary.Constant;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Metadata.Dependencies.Data
{
	///<summary>
	///To perform the task of the cache reference
	///</summary>   
	[Table("BADependenciesCacheDetail", TableContentType.Data)]
	public abstract class DependencyCacheItem
	{
		#region Properties

		/// <summary>
		/// Gets or sets the Id
		/// </summary>
		/// <value>The Id.</value>
		[Column("idDependenciesCacheDetail", CanBeNull = false), TypeColumn("Id")]
		public abstract int Id { get; set; }

		/// <summary>
		/// Gets or sets the Id Dependencies
		/// </summary>
		/// <value>The IdDependenciesCache.</value>
        [Column("idDependenciesCache", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
		public abstract DependencyCache DependencyCache { get; set; }

		/// <summary>
		/// Gets or sets the Id Table 
		/// </summary>
		/// <value>The ParentTable.</value>
        [Column("idParentTable", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
		public abstract PrireNorTable ParentTable { get; set; }


		/// <summary>
		/// Gets or sets the Parent Key
		/// </summary>
		/// <value>The ParentKey.</value>
		[Column("idParentKey", CanBeNull = false)]
		public abstract int ParentKey { get; set; }

		/// <summary>
		/// Gets or sets the ReferencingReason
		/// </summary>
		/// <value>The ReferenceReason</value>
		[Column("referencingReason", CanBeNull = false)]
		public abstract int ReferencingReason { get; set; }

		/// <summary>
		/// Gets or sets the ReferencingType
		/// </summary>
		/// <value>The ReferenceType</value>
		[Column("referencingType", CanBeNull = false)]
		public abstract int ReferencingType { get; set; }

		/// <summary>
		/// Gets or sets the ReferenceText
		/// </summary>
		/// <value>The ReferenceText</value>
		[Column("depenInfo")]
		public abstract string ReferenceText { get; set; }
		#endregion
	}
}
