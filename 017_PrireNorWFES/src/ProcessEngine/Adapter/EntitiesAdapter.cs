/*
 * Converts engine objects into process-execution business entities, and copies user lists into an
 * untyped collection. The process conversion copies identifiers and a few flags, and builds nested
 * entities that carry only an Id. The task conversion copies identifiers and chooses a phase type
 * from the task's activity and adhoc ids. No state is kept; each call builds new objects.
 */
using System.Collections;
using System.Collections.Generic;
using Prirenor.MD.BusinessEntities.ProcessExecution;

namespace PrireNor.WFES.ProcessEngine.Adapter
{
    using System;

    using PrireNor.Organization;
    using PrireNor.WFES;

    internal static class EntitiesAdapter
    {
        /// <summary>
        /// Copies the users into the ArrayList in list order, and an empty list gives an empty
        /// ArrayList. A null list throws at the foreach.
        /// </summary>
        internal static ArrayList ConvertToArrayList(List<CUser> users)
        {
            var usersArray = new ArrayList();
            foreach (var user in users)
            {
                usersArray.Add(user);
            }
            return usersArray;
        }

        internal static Process ConvertTo(CProcess process)
        {
            // Each nested Creator, Credential, Organization and ProcessDefinition gets only
            // identifiers. If process.Creator, WorkingCredential, Organization or
            // ProcessDefinition is null, this throws NullReferenceException.
            var processMD = new Process
            {
                AssignationsSkipped = process.AssignationsSkipped,
                Id = process.Id,
                AdhocProcessId = process.IdAdhocProcess,
                Creator = new User
                {
                    Id = process.Creator.Id
                },
                Credential = new Credential
                {
                    UserId = process.WorkingCredential.UserId
                },
                Organization = new Prirenor.MD.BusinessEntities.ProcessExecution.Organization()
                {
                    Id = process.Organization.Id
                },
                ProcessDefinition = new ProcessDefinition()
                {
                    Id = process.ProcessDefinition.Id,
                    WorkflowClassId = process.ProcessDefinition.WorkflowClassId,
                }
            };
            // ApplicationProperties gets its own new AppEntity. A second new Entity is then added
            // to it with false as its value.
            var entity = new Entity();
            bool value = false;
            processMD.ApplicationProperties = new ApplicationProperties
            {
                AppEntity = new Entity(),
                Disposed = false,
            };
            processMD.ApplicationProperties.Add(entity, value);

            return processMD;
        }

        internal static Task ConvertTo(CTask task)
        {
            var taskMD = new Task
            {
                Id = task.Id,
                Guid = task.Guid,
                AdhocTaskId = task.IdAdhocTask,
            };
            // Only a task with an empty activity Guid and no adhoc task id takes its phase type
            // from task.Phase. Any other task gets AdhocPhase; for example, an empty IdActivity
            // with IdAdhocTask 5 gives AdhocPhase.
            if (task.IdActivity.Equals(Guid.Empty) && !task.IdAdhocTask.HasValue)
            {
                taskMD.Phase = new Phase()
                {
                    Type = TypePhase(task.Phase.PhaseType)
                };
            }
            else
            {
                taskMD.Phase = new Phase()
                {
                    Type = PhaseType.AdhocPhase
                };
            }
            return taskMD; 
        }

        /// <summary>
        /// Maps only SaaS to PhaseType.SaaS; every other phase value falls back to AdhocPhase.
        /// </summary>
        private static PhaseType TypePhase(Defs.EPhaseType phase)
        {
            PhaseType type = PhaseType.AdhocPhase;
            if (phase.Equals(Defs.EPhaseType.SaaS))
            {
                type = PhaseType.SaaS;
            }
            return type;         
        }
    }
}
