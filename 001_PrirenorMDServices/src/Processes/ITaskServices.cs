/*
 * Declares task reads and writes without extending ICrudServices. Task actions are loaded, saved
 * and deleted by task GUID. A task is fetched by scope-definition GUID or by an integer old-task
 * id, transitions by GUID or integer id, and transitions are listed per integer task id.
 */
using System;
using System.Collections.Generic;
using Prirenor.MD.BusinessEntities.Processes;

namespace Prirenor.MD.Services.Processes
{
    public interface ITaskServices
    {
        TaskActions LoadTaskActions(Guid guidTask);
        void SaveTaskActions(Guid guidTask, TaskActions taskActions);
        void DeleteTaskActions(Guid guidTask);
        
        Task GetTask(Guid idScopeDefinition);
        Task GetTask(int idOldTask);

        /// <summary>
        /// Transition is reached through a nested namespace path that repeats
        /// Prirenor.MD.BusinessEntities.Processes.
        /// </summary>
        Prirenor.MD.BusinessEntities.Processes.Prirenor.MD.BusinessEntities.Processes.Transition GetTransition(Guid idTransition);
        Prirenor.MD.BusinessEntities.Processes.Prirenor.MD.BusinessEntities.Processes.Transition GetTransition(int idOldTransition);
        List<Prirenor.MD.BusinessEntities.Processes.Prirenor.MD.BusinessEntities.Processes.Transition> GetTransitionsByTask (int idTask);
    }
}
