using System;
using System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Constant;
using PrireNor.PL.Entities.PrireNorObjects.SchemaDictionary.Constant;
using PrireNor.PL.PersistenceEngine.Attributes;
namespace PrireNor.PL.Entities.PrireNorObjects.Rules
{
	/// <summary>
	///  !Automatically generated code | Changes will be lost
	/// </summary>
	[Table("BAVocabulary", TableContentType.Metadata)]
	public abstract class Vocabulary
	{
	    /// <summary>
	    /// idBAVocabulary
	    /// </summary>
		[TypeColumn("Id")]
		[Column("idBAVocabulary",CanBeNull = false)]	
		public abstract int idBAVocabulary{get;set;}
			/// <summary>
		/// idApplication
		/// </summary>
		[Column("idApplication")]		
		[ReferenceRelationUsed(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Processes.Application idApplication {get;set;}
			/// <summary>
		/// Wfclass
		/// </summary>
		[Column("idWfclass")]		
		[CompositionMultipleRelationOwner(true)]
		public abstract WorkflowClass Wfclass {get;set;}
		/// <summary>
		/// guidBAVocabulary
		/// </summary>
		[Column("guidBAVocabulary",CanBeNull = false)]
		[TypeColumn("Guid")]
		public abstract Guid guidBAVocabulary {get;set;}
		/// <summary>
		/// dplyBAVocabulary
		/// </summary>
		[Column("dplyBAVocabulary",CanBeNull = false)]
		public abstract int dplyBAVocabulary{get;set;}
		/// <summary>
		/// idApplicationOwner
		/// </summary>
		[Column("idApplicationOwner")]		
		[CompositionMultipleRelationOwner(true)]
		public abstract Application idApplicationOwner {get;set;}
		/// <summary>
		/// idWorkflow
		/// </summary>
		[Column("idWorkflow")]		
		[CompositionMultipleRelationOwner(true)]
		public abstract Workflow idWorkflow {get;set;}
		/// <summary>
		/// Definition List
		/// </summary>
		[CompositionMultipleRelationParts(true,"idBAVocabularyOwner")]		
		public abstract List<Definition> DefinitionList {get;set;}
			/// <summary>
		/// BAVContext List
		/// </summary>
		[CompositionMultipleRelationParts(true,"idBAVocabularyOwner")]		
		public abstract List<VocabularyContext> VocabularyContextList {get;set;}
		}
}
