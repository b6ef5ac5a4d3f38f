/*
 * Maps a BizLetterCondition row that ties a Rule to one Letter within one LetterBinding. It takes
 * part in two compositions at once: it is the single part behind Letter.LetterConditionOwner and
 * an entry of LetterBinding.LetterConditionList. Both of those reference columns are non-nullable.
 */
using System;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;

using PrireNor.PL.Entities.PrireNorObjects;
//AddedUsingFlag=
// defining the namespace.
namespace PrireNor.PL.Entities.PrireNorObjects.Templates
{
	[Table( "BizLetterCondition", TableContentType.Undefined)]
	public abstract class LetterCondition
	{
        //AddedConstructorCodeFlag=
        
		[Column( "idBizLetterCondition",CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int Id {get; set;}
		/// <summary>
		/// Rule has no CanBeNull setting, unlike the Letter and LetterBinding references below.
		/// </summary>
		[Column("idRule")]
		[ReferenceRelationUsed(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Rules.Rule Rule {get; set;}
		[Column("idBizLetter", CanBeNull = false)]
		[CompositionSingleRelationPart(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Templates.Letter Letter {get; set;}
		[Column("idBizLetterBinding", CanBeNull = false)]
		[CompositionMultipleRelationOwner(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Templates.LetterBinding LetterBinding {get; set;}
		[Column("guidBizLetterCondition",CanBeNull = false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid {get; set;}
		[Column("dplyBizLetterCondition",CanBeNull = false)]
		public abstract int DeploymentState {get; set;}
        //AddedCodeFlag=
	}
}
