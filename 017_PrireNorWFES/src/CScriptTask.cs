using PrireNor.Cache;
using PrireNor.Commons;
using PrireNor.Log;
using PrireNor.Log;
using PrireNor.Log.Extended;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.WFES.ExceptionManagement;
using PrireNor.WFES.ExceptionManagement.WFE;
using Prirenor.UtilCommon;
using PrireNor.EntityManager;
using PrireNor.EntityManager.ClassGenerator;

using PrireNor.EntityManager.Entities;
using PrireNor.Defs;

namespace PrireNor.WFES
{
	/// <summary>
	/// Script task.
	/// </summary>
	public class CScriptTask : CAutomaticTask
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="CScriptTask"/> class.
		/// </summary>
		public CScriptTask()
		{
		}
	}
}
