using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.Commons.Collections;

namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling.Constant
{
    /// <summary>
    ///  !Automatically generated code | Changes will be lost
    /// </summary>
	[Table("OnEndStep", TableContentType.Constant)]
	public class OnEndStep 
	{

		/// <summary>
		///  Em Class for 'OnEndStep' data.
		/// </summary>
		private static CDictionary<int, OnEndStep> _constants;

		private int _id;

		private string _oesName;

		private OnEndStepDefinition _type;
	   
		/// <summary>
		/// Gets the constants
		/// </summary>
		/// <returns>Collection of constants</returns>
		public static CDictionary<int, OnEndStep> Constants
		{
			// Built lazily without a lock, so racing first readers can each build their own copy.
			// The Ids are 1 to 3, so no entry has Id 0.
			get
			{
				if (_constants == null)
				{
					_constants = new CDictionary<int, OnEndStep>();
					// Insertion order follows Id order, but lookups go by key, not by position.
					_constants.Add(Next_Step.Id, Next_Step);
					_constants.Add(Quit_Success.Id, Quit_Success);
					_constants.Add(Quit_Failure.Id, Quit_Failure);
				}

				return _constants;
			}
		
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OnEndStep"/> class.
		/// </summary>
		/// <param name="IdOnEndStep">The id on end step.</param>
		/// <param name="OesName">Name of the oes.</param>
		/// <param name="Type">The type.</param>
		private OnEndStep(int IdOnEndStep, 
                      string OesName, 
                      OnEndStepDefinition Type)
		{
			this._id = IdOnEndStep;
			this._oesName = OesName;
			this._type = Type;
		}
	   
		/// <summary>
		/// Key into Constants and value of the idOnEndStep column; a stored Id of 0 or above 3 has
		/// no matching instance.
		/// </summary>
		[Column("idOnEndStep",CanBeNull = false)]
		public int Id
		{
			get { return this._id; }
		}
		[Column("oesName",CanBeNull = false)]
		public string OesName
		{
			get { return this._oesName; }
		}
		/// <summary>
		/// Type has no Column attribute, so only Id and OesName are persisted.
		/// </summary>
		public OnEndStepDefinition Type
		{
			get { return this._type; }
		}

		public static readonly OnEndStep Next_Step = new OnEndStep(1,"Next_Step", OnEndStepDefinition.Next_Step );
		public static readonly OnEndStep Quit_Success = new OnEndStep(2,"Quit_Success", OnEndStepDefinition.Quit_Success );
		public static readonly OnEndStep Quit_Failure = new OnEndStep(3,"Quit_Failure", OnEndStepDefinition.Quit_Failure );

	}

}
