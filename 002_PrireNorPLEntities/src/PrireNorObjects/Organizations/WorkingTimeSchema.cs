using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using PrireNor.Commons.Collections;
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.PersistenceEngine.Attributes;
using Vision.DA;

namespace PrireNor.PL.Entities.PrireNorObjects.Organizations
{
	/// <summary>
	/// Class that represents the object WorkingTimeSchema
	/// </summary>
	[Table("WorkingTimeSchema", TableContentType.Data)]
	public abstract class WorkingTimeSchema
	{
		#region ctor
		/// <summary>
		/// Constructor for a new WORKINGTIMESCHEMA.
		/// </summary>
		protected WorkingTimeSchema()
		{
		}
		#endregion

		#region Attributes

		/// <summary>
		/// Gets or sets Identifier for the working time schema
		/// </summary>
		/// <value>The id WorkingTimeSchema.</value>
		[Column("idWorkingTimeSchema", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int idWorkingTimeSchema { set; get;}
		/// <summary>
		/// Gets or sets Name for the working time schema
		/// </summary>
		/// <value>The WtsName.</value>
		[TypeColumn("Name")]
		[Column("wtsName", CanBeNull = false)]
		public abstract string wtsName { set;get;}

		/// <summary>
		/// Gets or sets GUID for the working time schema
		/// </summary>
		/// <value>The GUID working time schema.</value>
		[TypeColumn("Guid")]
		[Column("guidWorkingTimeSchema", CanBeNull = false)]
		public abstract System.Guid guidWorkingTimeSchema { set;get;}
		/// <summary>
		/// Gets or sets the Deployment State for the workingtimeschema
		/// </summary>
		/// <value>The state of the deployment.</value>
		[Column("dplyWorkingTimeSchema", CanBeNull = false)]
		public abstract int dplyWorkingTimeSchema { set; get; }
		/// <summary>
		/// Gets or sets WorkingTimeDataList
		/// </summary>
		[CompositionMultipleRelationParts(true, "idWorkingTimeSchema")]
		public abstract List<WorkingTimeData> WorkingTimeDataList { set; get; }

		#endregion Attributes
	}
}
