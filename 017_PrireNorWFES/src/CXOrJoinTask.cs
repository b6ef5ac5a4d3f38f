using System;

using PrireNor.Defs;
using PrireNor.WFES.WFEExcep;
using PrireNor.WFES.ExceptionManagement.WFE;

using PrireNor.DA;
using PrireNor.Localization;

namespace PrireNor.WFES
{
	using System.Linq.Expressions;
	using PrireNor.Archiving;
	using PrireNor.DA.LiveLinq;
	using PrireNor.DA.LiveLinq.ObjComparer;
	using PrireNor.DA.Defs;
	using PrireNor.Defs.FormState;
	using PrireNor.EntityManager.Param;
	using PrireNor.FormMetadata.App.Sdk.UI;
	using PrireNor.PAL;
	using PrireNor.PAL.Form;
	using PrireNor.ParameterManagement.Core;
	using PrireNor.Web.Interfaces;
	using PrireNor.WFES.Expressions;
	using Prirenor.Diagnostics;
	using Prirenor.Diagnostics.Collector;
	using Prirenor.Diagnostics.Collector.Core;
	using Prirenor.Diagnostics.Collector.Interfaces;
	using Prirenor.Diagnostics.Collector.Objects.Metrics;
	using Prirenor.Diagnostics.Diagnostics.Helpers;
	using Prirenor.UtilCommon;
	using global::Prirenor.MD.BusinessEntities;
	using global::Prirenor.Metadata.Services.ExpressionTypes;
	using Metadata.Compatibility.Legacy;
	using Metadata.Compatibility.Legacy.Rules;

	/// <summary>
	/// Esta clase permite explicar el comportamiento del task or join
	/// </summary> 
	public class CXOrJoinTask : CTask
	{
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public CXOrJoinTask()
		{
		}

		#endregion

		/// <summary>
		/// Initial Method, invoked before the pre-rules.  
		/// </summary>
		/// <param name='tskEvtType'>Task Event Type</param>
		/// <param name='workItem'>WorkItem Object</param>
		/// <returns></returns>
		public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
		{
			// Process transitions
			workItem.Process.doTransitions(workItem, workItem.Task.Transitions);
		}

		/// <summary>
		/// Method invoked when the workitem exits the task.
		/// </summary>
		/// <param name='tskEvtType'>Task Event Type</param>
		/// <param name='workItem'>WorkItem Object</param>
		/// <returns></returns>							
		public override void onExit(ETaskEventType tskEvtType, CWorkItem workItem)
		{
			// On exit, only the cancellation check runs, which stops other pending branches.
			checkForCancellations(workItem);
		}
	}
}
