/*
 * Declares the stored shape of a dimension record in the DWDimension metadata table, with each
 * abstract property bound to one column. The class is abstract, so a subclass must implement every
 * property. A dimension references one entity record and owns a list of DWDimensionContext parts.
 * Those parts point back to it through their idDimension column.
 */
using System;
using System.Collections.Generic;

using PrireNor.PL.PersistenceEngine.Attributes;

using EntityObject = PrireNor.PL.Entities.PrireNorObjects.Entities.Entity;

namespace PrireNor.PL.Entities.PrireNorObjects.Analysis.Deprecated
{
	[TableAttribute("DWDimension", TableContentType.Metadata)]
	public abstract class DWDimension
	{
		#region Properties

		[TypeColumnAttribute("Id")]
		[ColumnAttribute("idDimension", CanBeNull = false)]
		public abstract int idDimension {get; set;}

		/// <summary>
		/// The property is typed as the related entity class, while the column is named for its
		/// key.
		/// </summary>
		[ColumnAttribute("idEnt")]
		[ReferenceRelationUsedAttribute(true)]
		public abstract EntityObject idEnt {get; set;}

		[ColumnAttribute("dimName", CanBeNull = false)]
		public abstract string dimName {get; set;}

		[TypeColumnAttribute("Guid")]
		[ColumnAttribute("guidDimension", CanBeNull = false)]
		public abstract Guid guidDimension {get; set;}

		[ColumnAttribute("userDefined", CanBeNull = false)]
		public abstract bool userDefined {get; set;}

		[ColumnAttribute("dplyDimension", CanBeNull = false)]
		public abstract int dplyDimension {get; set;}

		[ColumnAttribute("dimDisplayName")]
		public abstract string dimDisplayName {get; set;}

		[ColumnAttribute("dimDescription")]
        public abstract string dimDescription { get; set; }

        /// <summary>
        /// Pairs with the owner-marked idDimension property on DWDimensionContext, and the string
        /// names that child column.
        /// </summary>
        [CompositionMultipleRelationPartsAttribute(true, "idDimension")]
        public abstract List<DWDimensionContext> DWDimensionContextList { get; set; }

		#endregion
	}
}
