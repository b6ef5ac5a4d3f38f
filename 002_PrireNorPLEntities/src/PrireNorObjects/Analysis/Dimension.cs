/*
 * Maps a dimension in the GrDimension metadata table, which is a different table from DWDimension.
 * The name, display name, description and source entity path are all required. A dimension can be
 * tied to an application and to a workflow class. Both links are marked as composition owners, and
 * neither column is marked non-null.
 */
using System;

using PrireNor.PL.PersistenceEngine.Attributes;

using Application = PrireNor.PL.Entities.PrireNorObjects.Processes.Application;
using WorkflowClass = PrireNor.PL.Entities.PrireNorObjects.Processes.WorkflowClass;

namespace PrireNor.PL.Entities.PrireNorObjects.Analysis
{
	[TableAttribute("GrDimension", TableContentType.Metadata)]
	public abstract class Dimension
	{
		#region Attributes

		[ColumnAttribute("idDimension", CanBeNull = false)]
		[TypeColumnAttribute("Id")]
		public abstract int idDimension {get; set;}

		/// <summary>
		/// dimName is tagged as the type's name column, while dimDisplayName holds separate display
		/// text; both are required.
		/// </summary>
		[TypeColumnAttribute("Name")]
		[ColumnAttribute("dimName", CanBeNull = false)]
		public abstract string dimName { get; set;}

		[ColumnAttribute("dimDisplayName", CanBeNull = false)]
		public abstract string dimDisplayName {get; set;}

		[ColumnAttribute("dimDescription", CanBeNull = false)]
		public abstract string dimDescription {get; set;}

		[TypeColumnAttribute("Guid")]
		[ColumnAttribute("guidDimension", CanBeNull = false)]
		public abstract Guid guidDimension {get; set;}

		[ColumnAttribute("userDefined", CanBeNull = false)]
		public abstract bool userDefined {get; set;}

        [CompositionMultipleRelationOwnerAttribute(true)]
		[ColumnAttribute("idApplication")]
		public abstract Application idApplication {get; set;}

		[ColumnAttribute("srcEntityPath", CanBeNull = false)]
		public abstract string srcEntityPath {get; set;}

		[ColumnAttribute("dplyDimension", CanBeNull = false)]
		public abstract int dplyDimension {get; set;}

		[ColumnAttribute("idWfClass")]
		[CompositionMultipleRelationOwnerAttribute(true)]
		public abstract WorkflowClass  idWfClass  {get; set;}

		#endregion
	}
}
