using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.Commons.Collections;

namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling.Constant
{
    /// <summary>
    ///  !Automatically generated code | Changes will be lost
    /// </summary>
	[Table("JobType", TableContentType.Constant)]
	public class JobType 
	{

		/// <summary>
		///  Em Class for 'JobType' data.
		/// </summary>
		private static CDictionary<int, JobType> _constants;

		private int _id;

		private string _jobTypeName;

		private bool _jobTypeEnabled;

		private JobTypeDefinition _type;
	   
		/// <summary>
		/// Gets the constants
		/// </summary>
		/// <returns>Collection of constants</returns>
		public static CDictionary<int, JobType> Constants
		{
			// Filled once on first access and reused after that. With no lock, simultaneous first
			// calls can each create and assign their own dictionary.
			get
			{
				if (_constants == null)
				{
					_constants = new CDictionary<int, JobType>();
					// The four Ids 1 to 4 must stay distinct, because adding a repeated key to the
					// dictionary fails.
					_constants.Add(User.Id, User);
					_constants.Add(System.Id, System);
					_constants.Add(Wait.Id, Wait);
					_constants.Add(Alarm.Id, Alarm);
				}

				return _constants;
			}
		
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="JobType"/> class.
		/// </summary>
		/// <param name="IdJobType">Type of the id job.</param>
		/// <param name="JobTypeName">Name of the job type.</param>
		/// <param name="JobTypeEnabled">if set to <c>true</c> [job type enabled].</param>
		/// <param name="Type">The type.</param>
		private JobType(int IdJobType, 
                      string JobTypeName, 
                      bool JobTypeEnabled, 
                      JobTypeDefinition Type)
		{
			// The private constructor limits the set to the static instances below; rows are never
			// created from outside.
			this._id = IdJobType;
			this._jobTypeName = JobTypeName;
			this._jobTypeEnabled = JobTypeEnabled;
			this._type = Type;
		}
	   
		[Column("idJobType",CanBeNull = false)]
		public int Id
		{
			get { return this._id; }
		}
		[Column("jobTypeName",CanBeNull = false)]
		public string JobTypeName
		{
			get { return this._jobTypeName; }
		}
		/// <summary>
		/// Every instance below sets this true, so an instance with false exists only if a new
		/// static entry is added.
		/// </summary>
		[Column("jobTypeEnabled",CanBeNull = false)]
		public bool JobTypeEnabled
		{
			get { return this._jobTypeEnabled; }
		}
		/// <summary>
		/// Not mapped to a column; it ties each row to the matching definition value in code.
		/// </summary>
		public JobTypeDefinition Type
		{
			get { return this._type; }
		}

		public static readonly JobType User = new JobType(1,"User", true, JobTypeDefinition.User );
		public static readonly JobType System = new JobType(2,"System", true, JobTypeDefinition.System );
		public static readonly JobType Wait = new JobType(3,"Wait", true, JobTypeDefinition.Wait );
		public static readonly JobType Alarm = new JobType(4,"Alarm", true, JobTypeDefinition.Alarm );

	}

}
