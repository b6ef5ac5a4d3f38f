using System;
using System.Xml.Serialization;
using PrireNor.PL.Entities.PrireNorObjects;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.PrireNorObjects.Rules;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.PersistenceEngine.Exceptions;
using Vision.DA;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
    /// <summary>
    /// CasePath class provides persistence for a 
    /// CasePath object
    /// </summary>
    [Table("CasePath", TableContentType.Data)]
    public abstract class CasePath
    {
		/// <summary>
		/// Constructor for a new CASEPATH.
		/// </summary>
		protected CasePath()
		{
		}

		/// <summary>
		/// Gets or sets the idCasePath for the casePath
		/// </summary>
		/// <value>The id case path.</value>
		[TypeColumn("Id")]
		[Column("idCasePath", CanBeNull = false)]
		public abstract int idCasePath { set; get; }
		/// <summary>
		/// Gets or sets the name of the case path.
		/// </summary>
		/// <value>The Name.</value>
		[TypeColumn("Name")]
		[Column("PathName", CanBeNull = false)]
		public abstract string PathName { set; get; }
		/// <summary>
		/// Gets or sets the display name.
		/// </summary>
		/// <value>The display name.</value>
		[Column("PathDisplayName")]
		public abstract string PathDisplayName { set; get; }
		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		[Column("PathDescription")]
		public abstract string PathDescription { set; get; }
		/// <summary>
		/// Gets or sets the wF.
		/// </summary>
		/// <value>The wF.</value>
		[CompositionMultipleRelationOwner(true)] 
		[Column("idWorkflow", CanBeNull = false)]
		public abstract Workflow idWorkflow { set; get; }
		/// <summary>
		/// Gets or sets the guid case path.
		/// </summary>
		/// <value>The guid case path.</value>
		[Column("guidCasePath", CanBeNull = false)]
		[TypeColumn("Guid")]
		public abstract Guid guidCasePath { set; get; }
		/// <summary>
		/// Gets or sets the dplyCasePath for the casePath
		/// </summary>
		/// <value>The dply case path.</value>
		[Column("dplyCasePath", CanBeNull = false)]
		public abstract int dplyCasePath { set; get; }
    }
}
