/*
 * Maps a BizLetterBinding row: a named binding with a display name, a description and an XPath,
 * owned by a Workflow and owning a list of LetterCondition rows. Name, XPath, the Guid and the
 * workflow reference are declared with CanBeNull = false.
 */
using System;
using System.Collections.Generic;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;

using PrireNor.PL.Entities.PrireNorObjects;
//AddedUsingFlag=
// defining the namespace.
namespace PrireNor.PL.Entities.PrireNorObjects.Templates
{
	[Table( "BizLetterBinding", TableContentType.Undefined)]
	public abstract class LetterBinding
	{
        //AddedConstructorCodeFlag=
        
		[Column( "idBizLetterBinding",CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int Id {get; set;}
		[TypeColumn("Name")]
		[Column("blbName", CanBeNull = false)]
		public abstract string Name {get; set;}
		[Column("blbDisplayName")]
		public abstract string DisplayName {get; set;}
		[Column("blbDescription")]
		public abstract string Description {get; set;}
		/// <summary>
		/// Stored as plain text; nothing here checks that it is a valid XPath expression.
		/// </summary>
		[Column("blbXPath", CanBeNull = false)]
		public abstract string XPath {get; set;}
		[TypeColumn("Guid")]
		[Column("guidBizLetterBinding",CanBeNull = false)]
		public abstract Guid Guid {get; set;}
		[Column("idWorkflow", CanBeNull = false)]
		[CompositionMultipleRelationOwner(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Processes.Workflow Workflow {get; set;}
		[Column("dplyBizLetterBinding",CanBeNull = false)]
		public abstract int DeploymentState {get; set;}
        /// <summary>
        /// Paired by the key string with the idBizLetterBinding column on LetterCondition, whose
        /// LetterBinding property is the reference back to this owner.
        /// </summary>
        [CompositionMultipleRelationParts(true, "idBizLetterBinding")]
		public abstract List<PrireNor.PL.Entities.PrireNorObjects.Templates.LetterCondition> LetterConditionList { get; set;}
        //AddedCodeFlag=
	}
}
