using System;
using PrireNor.Commons.Collections;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Alarms.Constant
{
    /// <summary>
    /// AlarmRecurrenceMode class.
    /// </summary>
    [Table("AlarmRecurMode", TableContentType.Metadata)]
    public class AlarmRecurrenceMode
    {
		/// <summary>
		/// Constructor of AlarmRecurrenceMode
		/// </summary>
		/// <param name="idAlarmRecurMode">Id of AlarmRecurMode</param>
		/// <param name="armName">Name of AlarmRecurMode</param>
		/// <param name="type">Type of AlarmRecurMode</param>
		private AlarmRecurrenceMode(int idAlarmRecurMode, string armName, AlarmRecurrenceModeDefinition type)
		{
			// Only the three static fields call this private constructor, so no other recurrence
			// modes exist at run time and their values never change.
			this._id = idAlarmRecurMode;
			this._armName = armName;
			this._type = type;
		}
		
		/// <summary>
		/// Static for all constants
		/// </summary>
		private static CDictionary<int, AlarmRecurrenceMode> _constants;

        #region Properties

		/// <summary>
		/// Constants
		/// </summary>
		public static CDictionary<int, AlarmRecurrenceMode> Constants
		{
			get
			{
				// This builds the table lazily once; later reads return the same dictionary and
				// the same three instances.
				if (_constants == null)
				{
					_constants = new CDictionary<int, AlarmRecurrenceMode>();
					// The keys are the mode Ids 1, 2 and 3, matching the idAlarmRecurMode values
					// stored for alarms. Adding a mode means giving it an unused id and
					// registering it here as well.
					_constants.Add(AlarmRecurrenceMode.EachRecurrTime.Id, EachRecurrTime);
					_constants.Add(AlarmRecurrenceMode.EachTaskOrProcessTime.Id, EachTaskOrProcessTime);
					_constants.Add(AlarmRecurrenceMode.None.Id, None);
				}
				return _constants;
			}
		}
		
		#endregion

		#region Constans

		/// <summary>
		/// Alarm is sent with defined interval of time
		/// </summary>
		public static readonly AlarmRecurrenceMode EachRecurrTime = new AlarmRecurrenceMode(1, "EachRecurrTime", AlarmRecurrenceModeDefinition.EachRecurrTime);

		/// <summary>
		/// Alarm is recurrent according to the case or task expiration time
		/// </summary>
		public static readonly AlarmRecurrenceMode EachTaskOrProcessTime = new AlarmRecurrenceMode(2, "EachTaskOrProcessTime", AlarmRecurrenceModeDefinition.EachTaskOrProcessTime);

		/// <summary>
		/// Alarm recurrence is non-existent
		/// </summary>
		public static readonly AlarmRecurrenceMode None = new AlarmRecurrenceMode(3, "None", AlarmRecurrenceModeDefinition.None);

		/// <summary>
		/// Private fields Id
		/// </summary>
		private int _id;

		/// <summary>
		/// Gets Id
		/// </summary>
		[Column("idAlarmRecurMode", CanBeNull = false)]
		public int Id
		{
			// This is the value kept in the idAlarmRecurMode column and the key used in Constants.
			get { return _id; }
		}

		/// <summary>
		/// Private fields armName
		/// </summary>
		private string _armName;

		/// <summary>
		/// Gets ArmName
		/// </summary>
		[Column("armName", CanBeNull = false)]
		public string ArmName
		{
			get { return _armName; }
		}

		/// <summary>
		/// Private fields Type
		/// </summary>
		private AlarmRecurrenceModeDefinition _type;

		/// <summary>
		/// Gets Type
		/// </summary>
		public AlarmRecurrenceModeDefinition Type
		{
			// Type has no Column attribute. It comes only from the constant, not from the table.
			get { return _type; }
		}
		#endregion
    }
}
