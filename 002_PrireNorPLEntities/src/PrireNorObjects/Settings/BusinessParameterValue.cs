/*
 * Maps a BABusinessParamValue row that belongs to one BusinessParameter through the non-nullable
 * idBABusinessParam reference. Its stored value is exposed through a get-only wrapper rather than
 * as a string, and the wrapper's manager reads the text according to the owning parameter's Id.
 */
using System;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;

using PrireNor.PL.Entities.PrireNorObjects;
//AddedUsingFlag=
// defining the namespace.
namespace PrireNor.PL.Entities.PrireNorObjects.Settings
{
	[Table( "BABusinessParamValue", TableContentType.Undefined)]
	public abstract class BusinessParameterValue
	{
        //AddedConstructorCodeFlag=
        
		[TypeColumn("Id")]
		[Column( "idBABusinessParamValue",CanBeNull = false)]
		public abstract int idBABusinessParamValue {get; set;}
		[Column("idBABusinessParam", CanBeNull = false)]
		[CompositionMultipleRelationOwner(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Settings.BusinessParameter idBABusinessParam {get; set;}
		/// <summary>
		/// The wrapper type binds BusinessParameterValueParamValueManagerVo as its manager, whose
		/// Deserialize reads idBABusinessParam.Id, so that reference has to be set.
		/// </summary>
		[Column("BusinessParamValue")]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Settings.Lobs.VOs.BusinessParameterValueParamValueVoWrapper BusinessParamValue {get;}
		[Column("guidBABusinessParamValue",CanBeNull = false)]
		[TypeColumn("Guid")]
		public abstract Guid guidBABusinessParamValue {get; set;}
		[Column("dplyBABusinessParamValue",CanBeNull = false)]
		public abstract int dplyBABusinessParamValue {get; set;}
        //AddedCodeFlag=
	}
}
