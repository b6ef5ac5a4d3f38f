using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.Commons.Collections;

namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling.Constant
{
    /// <summary>
    ///  !Automatically generated code | Changes will be lost
    /// </summary>
	[Table("JobSchFrequency", TableContentType.Constant)]
	public class JobScheduleFrequency 
	{

		/// <summary>
		///  Em Class for 'JobScheduleFrequency' data.
		/// </summary>
		private static CDictionary<int, JobScheduleFrequency> _constants;

		private int _id;

		private string _jsfName;

		private JobScheduleFrequencyDefinition _type;
	   
		/// <summary>
		/// Gets the constants
		/// </summary>
		/// <returns>Collection of constants</returns>
		public static CDictionary<int, JobScheduleFrequency> Constants
		{
			// Built lazily on first read, after all static readonly instances exist, so no entry
			// is ever null here. The check-then-assign has no lock, so two threads arriving
			// together may each build a dictionary.
			get
			{
				if (_constants == null)
				{
					_constants = new CDictionary<int, JobScheduleFrequency>();
					// Je0 and Je1 share the name "Je" and differ only by Id 0 and 1, so Id is the
					// key; a duplicate Id would make Add fail.
					_constants.Add(Je0.Id, Je0);
					_constants.Add(Je1.Id, Je1);
				}

				return _constants;
			}
		
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="JobScheduleFrequency"/> class.
		/// </summary>
		/// <param name="IdJobSchFrequency">The id job sch frequency.</param>
		/// <param name="JsfName">Name of the job.</param>
		/// <param name="Type">The type.</param>
		private JobScheduleFrequency(int IdJobSchFrequency, 
                      string JsfName, 
                      JobScheduleFrequencyDefinition Type)
		{
			this._id = IdJobSchFrequency;
			this._jsfName = JsfName;
			this._type = Type;
		}
	   
		/// <summary>
		/// The Id is the only key into Constants and matches the stored idJobSchFrequency column.
		/// </summary>
		[Column("idJobSchFrequency",CanBeNull = false)]
		public int Id
		{
			get { return this._id; }
		}
		[Column("jsfName",CanBeNull = false)]
		public string JsfName
		{
			get { return this._jsfName; }
		}
		/// <summary>
		/// Type carries no Column attribute, so it is kept in memory and never mapped.
		/// </summary>
		public JobScheduleFrequencyDefinition Type
		{
			get { return this._type; }
		}

		public static readonly JobScheduleFrequency Je0 = new JobScheduleFrequency(0,"Je", JobScheduleFrequencyDefinition.Je0 );
		public static readonly JobScheduleFrequency Je1 = new JobScheduleFrequency(1,"Je", JobScheduleFrequencyDefinition.Je1 );

	}

}
