using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.Defs;
using Prirenor.Injection;
#region


#endregion

namespace PrireNor.Log
{
	/// <summary>
	/// Summary description for CaseLog.
	/// </summary>
	public class CaseLog : CBaseLog
	{
		#region Properties

		public int IdCase { get; set; }

		public string RadNumber { get; set; }

		#endregion

		#region Methods

		/// <summary>
		/// Saves the case log in the database
		/// </summary>
		public override void commit()
		{
			// The service call runs before base.commit(), so if it throws the state stays as it
			// was and the entry is not marked committed.
			ServiceLocator.GlobalLazyComponentForLegacyCode<CaseLogService>.Service.addToCaseLog(IdCase, RadNumber);
			base.commit();
		}

		/// <summary>
		/// Gets the log type.
		/// </summary>
		/// <returns></returns>
		public override LogType GetLogType()
		{
			return LogType.CASE_LOG;
		}

		#endregion
	}
}
