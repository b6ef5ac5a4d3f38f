using System;
using PrireNor.Commons.Collections;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Alarms.Constant
{
    /// <summary>
    /// AlarmSendMode class.
    /// </summary>
    [Table("AlarmSendMode", TableContentType.Metadata)]
    public class AlarmSendMode
    {
		/// <summary>
		/// Constructor of AlarmSendMode
		/// </summary>
		/// <param name="idAlarmSendMode">Id of AlarmSendMode</param>
		/// <param name="asmName">Name of AlarmSendMode</param>
		/// <param name="type">Type of AlarmSendMode</param>
		private AlarmSendMode(int idAlarmSendMode, string asmName, AlarmSendModeDefinition type)
		{
			// This constructor is private, so instances can only be made inside this class. Id,
			// name and type are fixed from then on.
			this._id = idAlarmSendMode;
			this._asmName = asmName;
			this._type = type;
		}
		
		/// <summary>
		/// Static for all constants
		/// </summary>
		private static CDictionary<int, AlarmSendMode> _constants;

        #region Properties

		/// <summary>
		/// Constants
		/// </summary>
		public static CDictionary<int, AlarmSendMode> Constants
		{
			get
			{
				// This dictionary is created once on first read and the same instance is returned
				// afterwards. Nothing here adds entries, so it holds only what other code adds to
				// it.
				if (_constants == null)
				{
					_constants = new CDictionary<int, AlarmSendMode>();
				}
				return _constants;
			}
		}
		
		#endregion

		/// <summary>
		/// Private fields Id
		/// </summary>
		private int _id;

		/// <summary>
		/// Gets Id
		/// </summary>
		[Column("idAlarmSendMode", CanBeNull = false)]
		public int Id
		{
			// This is the value in the idAlarmSendMode column.
			get { return _id; }
		}

		/// <summary>
		/// Private fields asmName
		/// </summary>
		private string _asmName;

		/// <summary>
		/// Gets AsmName
		/// </summary>
		[Column("asmName", CanBeNull = false)]
		public string AsmName
		{
			get { return _asmName; }
		}

		/// <summary>
		/// Private fields Type
		/// </summary>
		private AlarmSendModeDefinition _type;

		/// <summary>
		/// Gets Type
		/// </summary>
		public AlarmSendModeDefinition Type
		{
			// This is not mapped to a column, so it is set only through the constructor.
			get { return _type; }
		}

    }
}
