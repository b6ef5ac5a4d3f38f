/*
 * Maps a system definition to the System metadata table. Several property names differ from their
 * columns; for example, Id reads idSystem and DeploymentState reads dplySystem.
 */
using System;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Systems
{
	/// <summary>
    /// Represents a system
	/// </summary>
	[Table("System", TableContentType.Metadata)]
	public abstract class PrireNorSystem
	{
		#region Persistent Properties
		[Column("idSystem", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int Id
		{
			get;
			set;
		}
		[TypeColumn("Name")]
		[Column("SystemName", CanBeNull = false)]
		public abstract string Name
		{
			get;
			set;
		}
		[Column("SystemDisplayName", CanBeNull = false)]
		public abstract string SystemDisplayName
		{
			get;
			set;
		}
		/// <summary>
		/// The description is the only column here that may be null.
		/// </summary>
		[Column("SystemDescription")]
		public abstract string SystemDescription
		{
			get;
			set;
		}
		[Column("guidSystem", CanBeNull = false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid
		{
			get;
			set;
		}
		[Column("dplySystem", CanBeNull = false)]
		public abstract int DeploymentState
		{
			get;
			set;
		}
		/// <summary>
		/// Both flags are required columns, so every row stores a value for EnableInt and
		/// EnableVirt.
		/// </summary>
		[Column("enableInt", CanBeNull = false)]
		public abstract bool EnableInt
		{
			get;
			set;
		}
		[Column("enableVirt", CanBeNull = false)]
		public abstract bool EnableVirt
		{
			get;
			set;
		}
		#endregion Persistent Properties
	}
}
