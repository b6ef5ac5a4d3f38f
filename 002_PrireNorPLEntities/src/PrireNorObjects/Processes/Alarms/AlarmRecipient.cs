using PrireNor.PL.Entities.PrireNorObjects.Processes.Alarms.Constant;
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.Entities.PrireNorObjects.Rules;
using PrireNor.PL.PersistenceEngine.Attributes;
using Vision.DA;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Alarms
{
    /// <summary>
	/// AlarmRecipient class provides persistence for a 
	/// AlarmRecipient object
	/// </summary>
	[Table("AlarmRecipient", TableContentType.Data)]
	public abstract class AlarmRecipient
	{
		#region Member variables
		#endregion

		#region ctor
		/// <summary>
		/// Constructor for a new ALARMRECIPIENT.
		/// </summary>
		protected AlarmRecipient()
		{
		}
		#endregion

		#region Attributes

		/// <summary>
		/// Gets or sets the id alarm recipient.
		/// </summary>
		/// <value>The id alarm recipient.</value>
		[TypeColumn("Id")]
		[Column("idAlarmRecipient", CanBeNull = false)]
		public abstract int Id { set; get; }
		/// <summary>
		/// Gets or sets the id Alarm.
		/// </summary>
		/// <value>The id Alarm.</value>
		[CompositionMultipleRelationOwner(true)] 
		[Column("idAlarm")]
		public abstract Alarm Alarm { set; get; }
		/// <summary>
		/// Gets or sets the id Role.
		/// </summary>
		/// <value>The id Role.</value>
		[Column("idRole")]
		[ReferenceRelationUsed(true)]
		public abstract Role Role { set; get; }
		/// <summary>
		/// Gets the Skill.
		/// </summary>
		/// <value>The Skill.</value>
		[ReferenceRelationUsed(true)]
		[Column("idSkill")]
		public abstract Skill Skill { get; set;}
		/// <summary>
		/// Gets the Position.
		/// </summary>
		/// <value>The Position.</value>
		[ReferenceRelationUsed(true)]
		[Column("idPosition")]
		public abstract OrganizationPosition Position { get; set;}
		/// <summary>
		/// Gets the Area.
		/// </summary>
		/// <value>The Area.</value>
		[ReferenceRelationUsed(true)]
		[Column("idArea")]
		public abstract Area Area { get; set;}
		/// <summary>
		/// Gets or sets the id Location.
		/// </summary>
		/// <value>The id Location.</value>
		[Column("idLocation")]
		[ReferenceRelationUsed(true)]
		public abstract Location Location { set; get; }
		/// <summary>
		/// Gets or sets the id Rule.
		/// </summary>
		/// <value>The id Rule.</value>
		[Column("idRule")]
		[ReferenceRelationUsed(true)]
		public abstract Rule Rule { set; get; }
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="AlarmRecipient"/> is include.
		/// </summary>
		/// <value><c>true</c> if include; otherwise, <c>false</c>.</value>
		[Column("include", CanBeNull = false)]
		public abstract bool Include { set; get; }
		/// <summary>
		/// Gets or sets AlarmRecipient guid.
		/// </summary>
		/// <value>The AlarmRecipient guid.</value>
		[Column("guidAlarmRecipient", CanBeNull = false)]
		[TypeColumn("Guid")]
		public abstract System.Guid Guid { set; get; }
		/// <summary>
		/// Gets or sets the Deployment State for the AlarmRecipient
		/// </summary>
		/// <value>The state of the deployment.</value>
		[Column("dplyAlarmRecipient", CanBeNull = false)]
		public abstract int DeploymentState { set; get; }

		#endregion
		
		#region Parts

		#endregion
	}
}
