using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.Commons.Collections;
using PrireNor.PL.Entities.PrireNorObjects.SchemaDictionary;
using PrireNor.PL.Entities.PrireNorObjects.SchemaDictionary.Constant;

namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling.Constant
{
    /// <summary>
    ///  !Automatically generated code | Changes will be lost
    /// </summary>
	[Table("BAScheduleObjType", TableContentType.Constant)]
	public class ScheduleObjectType 
	{

		/// <summary>
		///  Em Class for 'ScheduleObjectType' data.
		/// </summary>
		private static CDictionary<int, ScheduleObjectType> _constants;

		private int _id;

		private string _schedObjTypeName;

		private PrireNor.PL.Entities.PrireNorObjects.SchemaDictionary.Constant.PrireNorTable _idPrireNorTables;

		private ScheduleObjectTypeDefinition _type;
	   
		/// <summary>
		/// Gets the constants
		/// </summary>
		/// <returns>Collection of constants</returns>
		public static CDictionary<int, ScheduleObjectType> Constants
		{
			// Only StartTimer is registered, so a lookup of any Id other than 1 finds no entry.
			get
			{
				if (_constants == null)
				{
					_constants = new CDictionary<int, ScheduleObjectType>();
					// StartTimer is read here, after static field initialisation has run, so it is
					// never null at this point.
					_constants.Add(StartTimer.Id, StartTimer);
				}

				return _constants;
			}
		
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ScheduleObjectType"/> class.
		/// </summary>
		/// <param name="IdSchedObjType">Type of the id sched obj.</param>
		/// <param name="SchedObjTypeName">Name of the sched obj type.</param>
		/// <param name="IdPrireNorTables">The id prirenor tables.</param>
		/// <param name="Type">The type.</param>
		private ScheduleObjectType(int IdSchedObjType, 
                      string SchedObjTypeName, 
                      PrireNor.PL.Entities.PrireNorObjects.SchemaDictionary.Constant.PrireNorTable IdPrireNorTables, 
                      ScheduleObjectTypeDefinition Type)
		{
			this._id = IdSchedObjType;
			this._schedObjTypeName = SchedObjTypeName;
			// Links this schedule object type to a table-dictionary constant; StartTimer points at
			// PrireNorTable.TASK.
			this._idPrireNorTables = IdPrireNorTables;
			this._type = Type;
		}
	   
		[Column("idSchedObjType",CanBeNull = false)]
		public int Id
		{
			get { return this._id; }
		}
		[Column("schedObjTypeName",CanBeNull = false)]
		public string SchedObjTypeName
		{
			get { return this._schedObjTypeName; }
		}
		/// <summary>
		/// Persisted as a non-null column, so every instance must supply a PrireNorTable value.
		/// </summary>
		[Column("idPrireNorTables",CanBeNull = false)]
		public PrireNor.PL.Entities.PrireNorObjects.SchemaDictionary.Constant.PrireNorTable IdPrireNorTables
		{
			get { return this._idPrireNorTables; }
		}
		/// <summary>
		/// Type has no Column attribute and is never written to the table.
		/// </summary>
		public ScheduleObjectTypeDefinition Type
		{
			get { return this._type; }
		}

		/// <summary>
		/// Id 1 must match the idSchedObjType row in BAScheduleObjType, because Constants is keyed
		/// on it.
		/// </summary>
		public static readonly ScheduleObjectType StartTimer = new ScheduleObjectType(1,"StartTimer", PrireNorTable.TASK , ScheduleObjectTypeDefinition.StartTimer );

	}

}
