using System;
using System.Collections.Generic;
using PrireNor.Defs;
using PrireNor.PAL;
using PrireNor.WFES.ProcessEngine;
using Prirenor.WFES.ProcessEngine.EntityActions;
using Prirenor.Web.Interfaces.ProcessEngine.Models;

namespace PrireNor.BL.Entity
{
    /// <summary>
    /// Runs an entity action or constructor through 017's entity actions: the reference is the
    /// process class to start, the scope the instance's, and the "idParentWorkitem" parameter (that
    /// 035's action and constructor expressions always give) the work item the new case hangs from,
    /// whose case becomes the parent case.
    /// </summary>
    public class LaunchProcessActionExecutor : IActionExecutor
    {
        private readonly IEntityActionsFactory _entityActions;
        private readonly IProcessEngineManager _processEngine;

        public LaunchProcessActionExecutor(IEntityActionsFactory entityActions, IProcessEngineManager processEngine)
        {
            _entityActions = entityActions;
            _processEngine = processEngine;
        }

        public void Execute(Guid reference, IScopeable scope, object context, ICredential credential, Dictionary<string, string> parameters)
        {
            string value;
            long idParentWorkitem = parameters != null && parameters.TryGetValue("idParentWorkitem", out value) ? Convert.ToInt64(value) : 0;
            int idParentCase = idParentWorkitem > 0 ? _processEngine.GetIdCaseByIdWorkItem(idParentWorkitem) : 0;
            _entityActions.GetInstance(TypeEntityAction.CreateCase)
                .Execute(new ActionInfo(_processEngine.GetIdWfClass(reference), credential, scope, idParentCase, idParentWorkitem));
        }
    }
}
