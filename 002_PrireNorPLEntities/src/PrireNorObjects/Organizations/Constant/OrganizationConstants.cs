/*
 * Defines two fixed lookup sets, user property types and week days. Each is a class whose only
 * instances are its static readonly fields, built through a private constructor. Every instance
 * carries an id, a name and a matching definition value. The id and name carry Column attributes
 * for the persistence layer, while Type has none. Each class's Constants property builds a
 * dictionary from id to instance on first read, then returns that same dictionary on later reads.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.Commons.Collections;

namespace PrireNor.PL.Entities.PrireNorObjects.Organizations.Constant
{
	#region UserPropertyType

	[Table("UserPropertyType", TableContentType.Constant)]
	public class UserPropertyType
	{
		private static CDictionary<int, UserPropertyType> _constants;
		public static CDictionary<int, UserPropertyType> Constants
		{
			get
			{
				// The dictionary is built only when first read, after the static field
				// initializers have run, so System and User are already set when they are added.
				if (_constants == null)
				{
					_constants = new CDictionary<int, UserPropertyType>();
					_constants.Add(System.Id, System);
					_constants.Add(User.Id, User);
				}
				return _constants;
			}
        }
        /// <summary>
        /// Ids 1 and 2 become the dictionary keys, so key 2 maps to User.
        /// </summary>
        public static readonly UserPropertyType System = new UserPropertyType(1, "System", UserPropertyTypeDefinition.System);
        public static readonly UserPropertyType User = new UserPropertyType(2, "User", UserPropertyTypeDefinition.User);


		#region Internal
		
		private int _id;
		private string _userPropTypeName;
					
        private UserPropertyTypeDefinition _type;
        public UserPropertyTypeDefinition Type
        {
            get { return _type; }
		}

		/// <summary>
		/// Being private, this constructor limits instances to the static fields declared above.
		/// </summary>
		private UserPropertyType(int idUserPropertyType, string userPropTypeName, UserPropertyTypeDefinition type)
		{			
			_id = idUserPropertyType;
			_userPropTypeName = userPropTypeName;			
            _type = type;
		}
		#endregion


		#region Metadata
		
		[Column("idUserPropertyType", CanBeNull = false)]
		public int Id
		{
			get { return _id; }
		}

				
		[Column("userPropTypeName", CanBeNull = false)]
		public string UserPropTypeName
		{
			get{ return _userPropTypeName; }
		}
						
		#endregion
	}
	#endregion

	#region WeekDay

	[Table("WeekDay", TableContentType.Constant)]
	public class WeekDay
	{
		private static CDictionary<int, WeekDay> _constants;
		public static CDictionary<int, WeekDay> Constants
		{
			get
			{
				// Same lazy pattern as UserPropertyType, with keys running from 0 for Sun to 6 for
				// Sat.
				if (_constants == null)
				{
					_constants = new CDictionary<int, WeekDay>();
					_constants.Add(Sun.Id, Sun);
					_constants.Add(Mon.Id, Mon);
					_constants.Add(Tue.Id, Tue);
					_constants.Add(Wed.Id, Wed);
					_constants.Add(Thu.Id, Thu);
					_constants.Add(Fri.Id, Fri);
					_constants.Add(Sat.Id, Sat);
				}
				return _constants;
			}
        }
        /// <summary>
        /// Numbering starts at 0, so key 0 is Sun, not Mon.
        /// </summary>
        public static readonly WeekDay Sun = new WeekDay(0, "Sun", WeekDayDefinition.Sun);
        public static readonly WeekDay Mon = new WeekDay(1, "Mon", WeekDayDefinition.Mon);
        public static readonly WeekDay Tue = new WeekDay(2, "Tue", WeekDayDefinition.Tue);
        public static readonly WeekDay Wed = new WeekDay(3, "Wed", WeekDayDefinition.Wed);
        public static readonly WeekDay Thu = new WeekDay(4, "Thu", WeekDayDefinition.Thu);
        public static readonly WeekDay Fri = new WeekDay(5, "Fri", WeekDayDefinition.Fri);
        public static readonly WeekDay Sat = new WeekDay(6, "Sat", WeekDayDefinition.Sat);


		#region Internal
		
		private int _id;
		private string _WeekDayName;
					
        private WeekDayDefinition _type;
        /// <summary>
        /// Type has no Column attribute, unlike Id and WeekDayName.
        /// </summary>
        public WeekDayDefinition Type
        {
            get { return _type; }
		}

		private WeekDay(int idWeekDay, string WeekDayName, WeekDayDefinition type)
		{			
			_id = idWeekDay;
			_WeekDayName = WeekDayName;			
            _type = type;
		}
		#endregion


		#region Metadata
		
		[Column("idWeekDay", CanBeNull = false)]
		public int Id
		{
			get { return _id; }
		}

				
		[Column("WeekDayName", CanBeNull = false)]
		public string WeekDayName
		{
			get{ return _WeekDayName; }
		}
						
		#endregion
	}
	#endregion

}
