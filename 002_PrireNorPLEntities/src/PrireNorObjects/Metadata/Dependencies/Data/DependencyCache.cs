using PrireNor.PL.Entities.PrireNorObjects.SchemaDictionary.Constant;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Metadata.Dependencies.Data
{
	///<summary>
	/// To perform the task of the cache reference
	///</summary>   
	[Table("BADependenciesCache", TableContentType.Data)]
	public abstract class DependencyCache
	{
		#region Properties

		/// <summary>
		/// Gets or sets the Id
		/// </summary>
		/// <value>The Id.</value>
		[Column("idDependenciesCache", CanBeNull = false), TypeColumn("Id")]
		public abstract int Id { get; set; }

		/// <summary>
		/// Gets or sets the Table Id
		/// </summary>
		/// <value>The Table</value>
        [Column("idChildTable", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
		public abstract PrireNorTable ChildTable { get; set; }

		/// <summary>
		/// Gets or sets the Child Key
		/// </summary>
		/// <value>The ChildKey.</value>
		[Column("idChildKey", CanBeNull = false)]
		public abstract int ChildKey { get; set; }

		/// <summary>
		/// Gets or sets the State
		/// </summary>
		/// <value>The State.</value>
		[Column("cacheUpdated", CanBeNull = false)]
		public abstract int State { get; set; }
		#endregion
	}
}
