using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.Commons.Collections;

namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling.Constant
{
    /// <summary>
    ///  !Automatically generated code | Changes will be lost
    /// </summary>
	[Table("SchedRunningState", TableContentType.Constant)]
	public class ScheduleRunningState 
	{

		/// <summary>
		///  Em Class for 'ScheduleRunningState' data.
		/// </summary>
		private static CDictionary<int, ScheduleRunningState> _constants;

		private int _id;

		private string _stateName;

		private ScheduleRunningStateDefinition _type;
	   
		/// <summary>
		/// Gets the constants
		/// </summary>
		/// <returns>Collection of constants</returns>
		public static CDictionary<int, ScheduleRunningState> Constants
		{
			// Lazy, unlocked initialisation, so concurrent first callers can each assign a
			// separate dictionary.
			get
			{
				if (_constants == null)
				{
					_constants = new CDictionary<int, ScheduleRunningState>();
					// Ids here start at 0, so Not_Runned is the entry stored under key 0.
					_constants.Add(Not_Runned.Id, Not_Runned);
					_constants.Add(Running.Id, Running);
					_constants.Add(Run_finished.Id, Run_finished);
				}

				return _constants;
			}
		
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ScheduleRunningState"/> class.
		/// </summary>
		/// <param name="IdSchedRunningState">State of the id sched running.</param>
		/// <param name="StateName">Name of the state.</param>
		/// <param name="Type">The type.</param>
		private ScheduleRunningState(int IdSchedRunningState, 
                      string StateName, 
                      ScheduleRunningStateDefinition Type)
		{
			this._id = IdSchedRunningState;
			this._stateName = StateName;
			this._type = Type;
		}
	   
		/// <summary>
		/// Key into Constants and value of the idSchedRunningState column, valid from 0 to 2.
		/// </summary>
		[Column("idSchedRunningState",CanBeNull = false)]
		public int Id
		{
			get { return this._id; }
		}
		[Column("stateName",CanBeNull = false)]
		public string StateName
		{
			get { return this._stateName; }
		}
		/// <summary>
		/// Type is held only in memory, since it has no Column attribute.
		/// </summary>
		public ScheduleRunningStateDefinition Type
		{
			get { return this._type; }
		}

		/// <summary>
		/// The Ids must stay 0, 1 and 2 and must stay distinct, or Add in Constants fails.
		/// </summary>
		public static readonly ScheduleRunningState Not_Runned = new ScheduleRunningState(0,"Not_Runned", ScheduleRunningStateDefinition.Not_Runned );
		public static readonly ScheduleRunningState Running = new ScheduleRunningState(1,"Running", ScheduleRunningStateDefinition.Running );
		public static readonly ScheduleRunningState Run_finished = new ScheduleRunningState(2,"Run_finished", ScheduleRunningStateDefinition.Run_finished );

	}

}
