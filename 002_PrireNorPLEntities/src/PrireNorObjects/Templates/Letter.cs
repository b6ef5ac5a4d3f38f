/*
 * Maps a BizLetter row: a named letter template with its file content as bytes, a reference to a
 * context Entity, and a single LetterCondition it owns. The link to that condition is keyed on
 * idBizLetter, the column that LetterCondition's Letter reference is mapped to.
 */
using System;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;

using PrireNor.PL.Entities.PrireNorObjects;
//AddedUsingFlag=
// defining the namespace.
namespace PrireNor.PL.Entities.PrireNorObjects.Templates
{
	[Table( "BizLetter", TableContentType.Undefined)]
	public abstract class Letter
	{
        //AddedConstructorCodeFlag=
        
		[TypeColumn("Id")]
		[Column( "idBizLetter",CanBeNull = false)]
		public abstract int Id {get; set;}
		[Column("blTemplateName", CanBeNull = false)]
		[TypeColumn("Name")]
		public abstract string Name {get; set;}
		[Column("guidBizLetter",CanBeNull = false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid {get; set;}
		[Column("blTemplateFile")]
		public abstract byte[] TemplateFile {get; set;}
		[Column("idContextEnt")]
		[ReferenceRelationUsed(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Entities.Entity ContextEnt {get; set;}
		/// <summary>
		/// The dplyBizLetter column is exposed under the name DeploymentState.
		/// </summary>
		[Column("dplyBizLetter",CanBeNull = false)]
		public abstract int DeploymentState {get; set;}
		[CompositionSingleRelationOwner(true, "idBizLetter")]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Templates.LetterCondition LetterConditionOwner {get; set;}
        //AddedCodeFlag=
	}
}
