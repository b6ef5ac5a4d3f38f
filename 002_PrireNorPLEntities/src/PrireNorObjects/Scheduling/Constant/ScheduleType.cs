using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.Commons.Collections;

namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling.Constant
{
    /// <summary>
    ///  !Automatically generated code | Changes will be lost
    /// </summary>
	[Table("SchType", TableContentType.Constant)]
	public class ScheduleType 
	{

		/// <summary>
		///  Em Class for 'ScheduleType' data.
		/// </summary>
		private static CDictionary<int, ScheduleType> _constants;

		private int _id;

		private string _schtName;

		private ScheduleTypeDefinition _type;
	   
		/// <summary>
		/// Gets the constants
		/// </summary>
		/// <returns>Collection of constants</returns>
		public static CDictionary<int, ScheduleType> Constants
		{
			// Built once on first access with no lock, so simultaneous first reads can each create
			// a dictionary.
			get
			{
				if (_constants == null)
				{
					_constants = new CDictionary<int, ScheduleType>();
					// Each Add uses the instance Id as key, so the five Ids 1 to 5 must stay
					// unique.
					_constants.Add(Daily.Id, Daily);
					_constants.Add(Weekly.Id, Weekly);
					_constants.Add(Monthly.Id, Monthly);
					_constants.Add(Hourly.Id, Hourly);
					_constants.Add(Minutely.Id, Minutely);
				}

				return _constants;
			}
		
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ScheduleType"/> class.
		/// </summary>
		/// <param name="IdSchType">Type of the id sch.</param>
		/// <param name="SchtName">The schname.</param>
		/// <param name="Type">The type.</param>
		private ScheduleType(int IdSchType, 
                      string SchtName, 
                      ScheduleTypeDefinition Type)
		{
			this._id = IdSchType;
			this._schtName = SchtName;
			this._type = Type;
		}
	   
		/// <summary>
		/// Key into Constants and value of idSchType; a stored value outside 1 to 5 has no matching
		/// instance.
		/// </summary>
		[Column("idSchType",CanBeNull = false)]
		public int Id
		{
			get { return this._id; }
		}
		[Column("schtName",CanBeNull = false)]
		public string SchtName
		{
			get { return this._schtName; }
		}
		/// <summary>
		/// Type has no Column attribute, so only Id and SchtName go to the SchType table.
		/// </summary>
		public ScheduleTypeDefinition Type
		{
			get { return this._type; }
		}

		/// <summary>
		/// Ids do not follow period length: Hourly is 4 and Minutely is 5, after Monthly at 3. Do
		/// not order schedule types by Id.
		/// </summary>
		public static readonly ScheduleType Daily = new ScheduleType(1,"Daily", ScheduleTypeDefinition.Daily );
		public static readonly ScheduleType Weekly = new ScheduleType(2,"Weekly", ScheduleTypeDefinition.Weekly );
		public static readonly ScheduleType Monthly = new ScheduleType(3,"Monthly", ScheduleTypeDefinition.Monthly );
		public static readonly ScheduleType Hourly = new ScheduleType(4,"Hourly", ScheduleTypeDefinition.Hourly );
		public static readonly ScheduleType Minutely = new ScheduleType(5,"Minutely", ScheduleTypeDefinition.Minutely );

	}

}
