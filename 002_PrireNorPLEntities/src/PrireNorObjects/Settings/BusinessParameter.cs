/*
 * Maps a BABusinessParam row: a named parameter with a default string value, tagged Id, Name and
 * Guid columns, and a list of BusinessParameterValue rows it owns. The numeric Id is what the
 * value manager casts to its parameter enum to decide how a stored value is read.
 */
using System;
using System.Collections.Generic;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;

using PrireNor.PL.Entities.PrireNorObjects;
//AddedUsingFlag=
// defining the namespace.
namespace PrireNor.PL.Entities.PrireNorObjects.Settings
{
	[Table( "BABusinessParam", TableContentType.Undefined)]
	public abstract class BusinessParameter
	{
        //AddedConstructorCodeFlag=
        
		[Column( "idBABusinessParam",CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int Id {get; set;}
		[TypeColumn("Name")]
		[Column("BusinessParamName")]
		public abstract string BusinessParamName {get; set;}
		[Column("BusinessParamDefaultValue")]
		public abstract string BusinessParamDefaultValue {get; set;}
		[Column("guidBABusinessParam",CanBeNull = false)]
		[TypeColumn("Guid")]
		public abstract Guid GuidBABusinessParam {get; set;}
		[Column("dplyBABusinessParam",CanBeNull = false)]
		public abstract int DplyBABusinessParam {get; set;}
        /// <summary>
        /// Keyed on idBABusinessParam, the same column that each value's owner reference is mapped
        /// to.
        /// </summary>
        [CompositionMultipleRelationParts(true, "idBABusinessParam")]
		public abstract List<PrireNor.PL.Entities.PrireNorObjects.Settings.BusinessParameterValue> BusinessParameterValueList { get; set;}
        //AddedCodeFlag=
	}
}
