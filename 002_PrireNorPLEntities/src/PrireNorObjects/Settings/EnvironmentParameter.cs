/*
 * Maps a BAEnvParameter row: a named parameter with a default value, a description and a
 * non-nullable CommonToAllEnvironments flag, owning a list of EnvironmentParameterValue rows.
 * Unlike business parameter values, each value here is a plain string tied to one Environment,
 * with no manager or wrapper in between.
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
	[Table( "BAEnvParameter", TableContentType.Undefined)]
	public abstract class EnvironmentParameter
	{
        //AddedConstructorCodeFlag=
        
		[TypeColumn("Id")]
		[Column( "idEnvParameter",CanBeNull = false)]
		public abstract int idEnvParameter {get; set;}
		[TypeColumn("Name")]
		[Column("paramName")]
		public abstract string paramName {get; set;}
		[Column("paramDefaultValue")]
		public abstract string paramDefaultValue {get; set;}
		[Column("paramDescription")]
		public abstract string paramDescription {get; set;}
		/// <summary>
		/// Declared with CanBeNull = false, so a row carries an explicit true or false.
		/// </summary>
		[Column("CommonToAllEnvironments",CanBeNull = false)]
		public abstract bool CommonToAllEnvironments {get; set;}
		[Column("guidEnvParameter",CanBeNull = false)]
		[TypeColumn("Guid")]
		public abstract Guid guidEnvParameter {get; set;}
		[Column("dplyEnvParameter",CanBeNull = false)]
		public abstract int dplyEnvParameter {get; set;}
        /// <summary>
        /// The key string matches the idEnvParameter column on EnvironmentParameterValue, whose
        /// owner reference pairs with this list.
        /// </summary>
        [CompositionMultipleRelationParts(true, "idEnvParameter")]
		public abstract List<PrireNor.PL.Entities.PrireNorObjects.Settings.EnvironmentParameterValue> EnvironmentParameterValueList { get; set;}
        //AddedCodeFlag=
	}
}
