using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using PrireNor.Commons.Collections;
using PrireNor.PL.PersistenceEngine.Attributes;
using Vision.DA;
using PrireNor.PL.Entities.PrireNorObjects.Analysis;
using PrireNor.PL.Entities.PrireNorObjects.Integration;
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Constant;
using PrireNor.PL.Entities.PrireNorObjects.Rules;
using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
	/// <summary>
	/// Class that represents the object Application
	/// </summary>
	[Table("Application",TableContentType.Data)]
	public abstract class Application
	{
		#region ctor
		/// <summary>
		/// Constructor for a new APPLICATION.
		/// </summary>
		protected Application()
		{
		}
		#endregion

		#region Attributes

		/// <summary>
		/// Console identifier
		/// </summary>
		[Column("idApplication", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int Id { set; get; }
		/// <summary>
		/// Application name
		/// </summary>
		[TypeColumn("Name")]
		[Column("appName", CanBeNull = false)]
		public abstract string Name { set; get; }
        /// <summary>
        /// Display name of the application
        /// </summary>
        [Column("appDisplayName")]
        public abstract string DisplayName { set; get; }
		/// <summary>
		/// Creation date for the Application
		/// </summary>
		[Column("appCreationDate", CanBeNull = false)]
		public abstract DateTime CreationDate { set; get; }
		/// <summary>
		/// Organization definition for the console
		/// </summary>
		[Column("idOrg", CanBeNull = false)]
		[ReferenceRelationUsed(true)]
		public abstract Organization Organization { set; get; }
		/// <summary>
		/// Allocation principle of the console
		/// </summary>
		[ReferenceRelationUsed(true)]
		[Column("idAllocPrinciple", CanBeNull = false)]
		public abstract AllocPrinciple AllocationPrinciple { set; get; }
		/// <summary>
		/// Application guid
		/// </summary>
		[TypeColumn("Guid")]
		[Column("guidApplication", CanBeNull = false)]
		public abstract Guid Guid { set; get; }
		/// <summary>
		/// Customized Result of the console
		/// </summary>
		[Column("idCustomizedResult")]
		[CompositionSingleRelationPart(true)]
		public abstract CustomizedResult CustomizedResult { set; get; }
        /// <summary>
		/// Console description
		/// </summary>
		[Column("appDescription")]
		public abstract string Description { set; get; }
        /// <summary>
        /// Gets or sets the icon.
        /// </summary>
        /// <value>The icon.</value>
        [Column("appIcon")]
        public abstract byte[] Icon { set; get; }
		/// <summary>
		/// Gets or sets the Deployment State for the application
		/// </summary>
		/// <value>The state of the deployment.</value>
		[Column("dplyApplication", CanBeNull = false)]
		public abstract int DeploymentState { set; get; }
				
		/// <summary>
		/// CaseNoteList
		/// </summary>
		[CompositionMultipleRelationParts(true, "idApplication")]
		public abstract List<CaseNote> CaseNoteList { set; get; }
		/// <summary>
		/// DimensionList
		/// </summary>
		[CompositionMultipleRelationParts(true, "idApplication")]
		public abstract List<Dimension> DimensionList { set; get; }

        /// <summary>
        /// RadicationNumber
        /// </summary>
        [CompositionMultipleRelationParts(true, "idApplication")]
        public abstract List<RadicationNumber> RadicationNumberList { set; get; }
         
        #endregion
	}
}
