/*
 * Maps a BAEnvParameterValue row holding one string value of an EnvironmentParameter for one
 * Environment. Both the owning parameter and the environment reference are declared with CanBeNull
 * = false, while paramValue has no such setting. The value is stored as plain text with no parsing
 * or lookup.
 */
using System;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;

using PrireNor.PL.Entities.PrireNorObjects;
//AddedUsingFlag=
// defining the namespace.
namespace PrireNor.PL.Entities.PrireNorObjects.Settings
{
	[Table( "BAEnvParameterValue", TableContentType.Undefined)]
	public abstract class EnvironmentParameterValue
	{
        //AddedConstructorCodeFlag=
        
		[Column( "idEnvParameterValue",CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int idEnvParameterValue {get; set;}
		[Column("idEnvParameter", CanBeNull = false)]
		[CompositionMultipleRelationOwner(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Settings.EnvironmentParameter idEnvParameter {get; set;}
		/// <summary>
		/// Marked as a reference relation rather than a composition, unlike idEnvParameter above.
		/// </summary>
		[Column("idBAEnvironment", CanBeNull = false)]
		[ReferenceRelationUsed(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Environments.Environment idBAEnvironment {get; set;}
		[Column("paramValue")]
		public abstract string paramValue {get; set;}
		[TypeColumn("Guid")]
		[Column("guidBAEnvParameterValue",CanBeNull = false)]
		public abstract Guid guidBAEnvParameterValue {get; set;}
		[Column("dplyBAEnvParameterValue",CanBeNull = false)]
		public abstract int dplyBAEnvParameterValue {get; set;}
        //AddedCodeFlag=
	}
}
