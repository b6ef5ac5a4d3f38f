using System;
using PrireNor.Commons.Collections;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Alarms.Constant
{
    /// <summary>
    /// AlarmLapseMode class.
    /// </summary>
    [Table("AlarmLapseMode", TableContentType.Metadata)]
    public class AlarmLapseMode
    {
		/// <summary>
		/// Constructor of LapseMode
		/// </summary>
		/// <param name="idLapseMode">Id of LapseMode</param>
		/// <param name="lmName">Name of LapseMode</param>
		/// <param name="type">Type of LapseMode</param>
		private AlarmLapseMode(int idLapseMode, string lmName, AlarmLapseModeDefinition type)
		{
			// Only the static fields below call this private constructor, so the six modes are the
			// only instances. Their id, name and type never change after construction.
			this._id = idLapseMode;
			this._lmName = lmName;
			this._type = type;
		}
		
		/// <summary>
		/// Static for all constants
		/// </summary>
		private static CDictionary<int, AlarmLapseMode> _constants;

        #region Properties

		/// <summary>
		/// Constants
		/// </summary>
		public static CDictionary<int, AlarmLapseMode> Constants
		{
			get
			{
				// The table is built on first read and then reused, so every caller sees the same
				// instance. The static readonly modes are set by the type initializer before this
				// getter can run, so none of the added entries is null.
				if (_constants == null)
				{
					_constants = new CDictionary<int, AlarmLapseMode>();
					// Each mode is keyed by its own Id, so lookup by the stored idLapseMode value
					// returns the shared instance. The ids run 1 to 6 with no repeats, so each Add
					// gets a new key. A new mode needs both a distinct id and its own Add line
					// here, or it cannot be found by id.
					_constants.Add(AlarmLapseMode.Before_Exp.Id, Before_Exp);
					_constants.Add(AlarmLapseMode.On_Exp.Id, On_Exp);
					_constants.Add(AlarmLapseMode.After_Exp.Id, After_Exp);
					_constants.Add(AlarmLapseMode.Before_Ext_Exp.Id, Before_Ext_Exp);
					_constants.Add(AlarmLapseMode.On_Ext_Exp.Id, On_Ext_Exp);
					_constants.Add(AlarmLapseMode.After_Ext_Exp.Id, After_Ext_Exp);
				}
				return _constants;
			}
		}
		
		#endregion

		#region Constans

		/// <summary>
		/// Before Day relative to expire date
		/// </summary>
		public static readonly AlarmLapseMode Before_Exp = new AlarmLapseMode(1, "Before_Exp", AlarmLapseModeDefinition.Before_Exp);

		/// <summary>
		/// On the day the expire date
		/// </summary>
		public static readonly AlarmLapseMode On_Exp = new AlarmLapseMode(2, "On_Exp", AlarmLapseModeDefinition.On_Exp);

		/// <summary>
		/// After Day relative to expire date
		/// </summary>
		public static readonly AlarmLapseMode After_Exp = new AlarmLapseMode(3, "After_Exp", AlarmLapseModeDefinition.After_Exp);

		/// <summary>
		/// Before d?as relativo a fecha de datos adicionales
		/// </summary>
		public static readonly AlarmLapseMode Before_Ext_Exp = new AlarmLapseMode(4, "Before_Ext_Exp", AlarmLapseModeDefinition.Before_Ext_Exp);

		/// <summary>
		/// On the day the date of additional data
		/// </summary>
		public static readonly AlarmLapseMode On_Ext_Exp = new AlarmLapseMode(5, "On_Ext_Exp", AlarmLapseModeDefinition.On_Ext_Exp);

		/// <summary>
		/// After days relative date of additional data
		/// </summary>
		public static readonly AlarmLapseMode After_Ext_Exp = new AlarmLapseMode(6, "After_Ext_Exp", AlarmLapseModeDefinition.After_Ext_Exp);

		/// <summary>
		/// Private fields Id
		/// </summary>
		private int _id;

		/// <summary>
		/// Gets Id
		/// </summary>
		[Column("idLapseMode", CanBeNull = false)]
		public int Id
		{
			// This is the value stored in the idLapseMode column and used as the key in Constants.
			get { return _id; }
		}

		/// <summary>
		/// Private fields lmName
		/// </summary>
		private string _lmName;

		/// <summary>
		/// Gets LmName
		/// </summary>
		[Column("lmName", CanBeNull = false)]
		public string LmName
		{
			get { return _lmName; }
		}

		/// <summary>
		/// Private fields Type
		/// </summary>
		private AlarmLapseModeDefinition _type;

		/// <summary>
		/// Gets Type
		/// </summary>
		public AlarmLapseModeDefinition Type
		{
			// Type is the definition value code can compare against. It has no Column attribute,
			// so it is not mapped to the table and comes only from the constant.
			get { return _type; }
		}
		#endregion
    }
}
