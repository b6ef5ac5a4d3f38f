using System;

using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCustomizedResultColumnDep.VOs;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
    /// <summary>
    ///  Classify a CustomizedResultColumn 
    /// </summary>
	[TableAttribute("CustomizedResultColumn", TableContentType.Metadata)]
	public abstract class CustomizedResultColumn 
	{
        /// <summary>
        ///  Represents the idCustomizedResultColumn property
        /// </summary>
		[ColumnAttribute("idCustomizedResultColumn", CanBeNull = false)]
		[TypeColumnAttribute("Id")]
		public abstract int idCustomizedResultColumn { get; set; }

        /// <summary>
        ///  Represents the idCustomizedResult property
        /// </summary>
		[ColumnAttribute("idCustomizedResult", CanBeNull=false)]
		[CompositionMultipleRelationOwnerAttribute(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Processes.CustomizedResult idCustomizedResult { get; set; }

        /// <summary>
        ///  Represents the custResultColumnOrder property
        /// </summary>
		[ColumnAttribute("custResultColumnOrder", CanBeNull = false)]
		public abstract int custResultColumnOrder { get; set; }

        /// <summary>
        ///  Represents the custResultColumnDisplayName property
        /// </summary>
		[ColumnAttribute("custResultColumnDisplayName", CanBeNull = false)]
		public abstract string custResultColumnDisplayName { get; set; }

        /// <summary>
        ///  Represents the custResultColumnPath property
        /// </summary>
		[ColumnAttribute("custResultColumnPath")]
		public abstract CCustomizedResultColumnDepcustResultColumnPathVOWrapper custResultColumnPath {get;}

        /// <summary>
        ///  Represents the guidCustomizedResultColumn property
        /// </summary>
		[ColumnAttribute("guidCustomizedResultColumn", CanBeNull = false)]
		[TypeColumnAttribute("Guid")]
		public abstract System.Guid guidCustomizedResultColumn { get; set; }

        /// <summary>
        ///  Represents the dplyCustomizedResultColumn property
        /// </summary>
		[ColumnAttribute("dplyCustomizedResultColumn", CanBeNull = false)]
		public abstract int dplyCustomizedResultColumn { get; set; }

        /// <summary>
        ///  Represents the idAttribute property
        /// </summary>
		[ColumnAttribute("idAttribute")]
		[ReferenceRelationUsedAttribute(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Entities.Attribute idAttribute { get; set; }

        /// <summary>
        ///  Represents the idInternalColumn property
        /// </summary>
		[ColumnAttribute("idInternalColumn")]
		public abstract Nullable<int> idInternalColumn { get; set; }

        /// <summary>
        ///  Represents the idBADefinition property
        /// </summary>
		[ColumnAttribute("idBADefinition")]
		public abstract Nullable<System.Guid> idBADefinition { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomizedResultColumn" /> class.
        /// </summary>
		protected CustomizedResultColumn()
		{
		}
	}
}
