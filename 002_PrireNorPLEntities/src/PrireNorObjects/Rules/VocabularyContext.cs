using System;
using System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Entities.Constant;
using PrireNor.PL.PersistenceEngine.Attributes;
namespace PrireNor.PL.Entities.PrireNorObjects.Rules
{
	/// <summary>
	///  !Automatically generated code | Changes will be lost
	/// </summary>
	[Table("BAVContext", TableContentType.Metadata)]
	public abstract class VocabularyContext
	{
	    /// <summary>
        /// idBAVContext
	    /// </summary>
		[TypeColumn("Id")]
		[Column("idBAVContext",CanBeNull = false)]	
		public abstract int idBAVContext{get;set;}
			/// <summary>
		/// vcontextName
		/// </summary>
		[Column("vcontextName",CanBeNull = false)]	
		[TypeColumn("Name")]	
		public abstract string vcontextName {get;set;}
		/// <summary>
		/// vcontextDisplayName
		/// </summary>
		[Column("vcontextDisplayName")]		
		public abstract string vcontextDisplayName{get;set;}
		/// <summary>
		/// vcontextDescription
		/// </summary>
		[Column("vcontextDescription")]		
		public abstract string vcontextDescription{get;set;}
		/// <summary>
		/// vcontextEntity
		/// </summary>
		[Column("vcontextEntity",CanBeNull = false)]		
		[ReferenceRelationUsed(true)]
		public abstract Entity vcontextEntity {get;set;}
		/// <summary>
		/// vcontextXPath
		/// </summary>
		[Column("vcontextXPath",CanBeNull = false)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CVocabularyContextDep.VOs.CVocabularyContextDepVcontextXPathWrapper vcontextXPath {get;}
			/// <summary>
		/// idBAVocabulary
		/// </summary>
		[Column("idBAVocabulary",CanBeNull = false)]		
		[ReferenceRelationUsed(true)]
		public abstract Vocabulary idBAVocabulary {get;set;}
			/// <summary>
		/// idParentBAVContext
		/// </summary>
		[Column("idParentBAVContext")]		
		[CompositionMultipleRelationOwner(true)]
		public abstract VocabularyContext idParentBAVContext {get;set;}
		/// <summary>
		/// guidBAVContext
		/// </summary>
		[Column("guidBAVContext",CanBeNull = false)]
		[TypeColumn("Guid")]
		public abstract Guid guidBAVContext {get;set;}
		/// <summary>
		/// dplyBAVContext
		/// </summary>
		[Column("dplyBAVContext",CanBeNull = false)]
		public abstract int dplyBAVContext{get;set;}
		/// <summary>
		/// idBAVocabularyOwner
		/// </summary>
		[Column("idBAVocabularyOwner")]		
		[CompositionMultipleRelationOwner(true)]
		public abstract Vocabulary idBAVocabularyOwner {get;set;}
		/// <summary>
		/// Definition List
		/// </summary>
		[CompositionMultipleRelationParts(true,"idBAVContext")]		
		public abstract List<Definition> DefinitionList {get;set;}
			/// <summary>
		/// Child BAVContext List
		/// </summary>
		[CompositionMultipleRelationParts(true,"idParentBAVContext")]		
		public abstract List<VocabularyContext> VocabularyContextList {get;set;}
		}
}
