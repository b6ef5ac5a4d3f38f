using Prirenor.UtilCommon;
using Prirenor.Trace;
using PrireNor.WFES.ExceptionManagement.WFE;
using PrireNor.WFES.DA;
using PrireNor.Log;
using PrireNor.Defs;
using PrireNor.Cache;
using PrireNor.Log.Extended;

namespace PrireNor.WFES
{
	/// <summary>
	/// Task that receives a message.
	/// </summary>
	public class CReceiveTask :  CMessageEventTask
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CReceiveTask"/> class.
		/// </summary>
		public CReceiveTask()
		{
		}
	}
}
