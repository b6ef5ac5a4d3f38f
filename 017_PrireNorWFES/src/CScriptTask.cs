using System.Context.Request.Workflow;
using Prirenor.DataServices.Interfaces.Operations;
using Prirenor.DataServices.VO.Operations;
using PrireNor.Cache;
using PrireNor.Commons;
using PrireNor.Log;
using Prirenor.Log;
using Prirenor.BusinessEntities.Application.Context;
using PrireNor.Log.Extended;
using PrireNor.EntityManager.CollectionHandlers.Core;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.WFES.ExceptionManagement;
using PrireNor.WFES.ExceptionManagement.CodeQuality;
using PrireNor.WFES.ExceptionManagement.Resources;
using PrireNor.WFES.ExceptionManagement.WFE;
using Prirenor.UtilCommon;
using PrireNor.EntityManager;
using PrireNor.EntityManager.ClassGenerator;
using PrireNor.EntityManager.ClassGenerator.AssemblyGenerator;

using PrireNor.EntityManager.Entities;
using PrireNor.PAL.WorkflowEngine.Exceptions;
using PrireNor.Defs;
using Prirenor.BusinessEntities.Application.Constants;
using Prirenor.Log.Instrumentation;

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
