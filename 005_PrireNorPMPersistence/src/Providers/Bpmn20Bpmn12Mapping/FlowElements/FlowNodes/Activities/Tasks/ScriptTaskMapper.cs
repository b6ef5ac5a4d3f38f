/*
 * Converts script tasks between the BPMN 1.2 and BPMN 2.0 models, carrying across only the script
 * text. Both directions reject null with ArgumentNullException, cast the task to its model's
 * script task type and build a new task for the other model.
 */
using System;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.Tasks;
using PrireNor.Commons;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.Tasks
{
    internal class ScriptTaskMapper : IConcreteTaskMapper, IConcreteTaskMapperToBpmn12, IConcreteTaskMapperToBpmn20
    {
        #region IConcreteTaskMapper Members

        #region IConcreteTaskMapperToBpmn20 Members

        /// <summary>
        /// Converts Bpmn 1.2 Script Task to Bpmn 2.0
        /// </summary>
        /// <param name="bpmn12Task">Bpmn 1.2 Task</param>
        /// <returns>Bpmn 2.0 Task</returns>
        public PrireNor.PM.BusinessEntities.BPMN20.Task ToBpmn20(PrireNor.PM.BusinessEntities.BPMN.Task bpmn12Task)
        {
            if (bpmn12Task == null)
            {
                throw new ArgumentNullException("bpmn12Task");
            }

            var bpmn12SubProcess = bpmn12Task.CastTo<PrireNor.PM.BusinessEntities.BPMN.ScriptTask>();

            var bpmn20Task = new PrireNor.PM.BusinessEntities.BPMN20.ScriptTask();

            //Script
            bpmn20Task.Script = new PrireNor.PM.BusinessEntities.BPMN20.Script();
            // The BPMN 2.0 task always gets a Script object, and a null 1.2 script becomes empty
            // text, so the returned task has neither a null Script nor a null Text.
            bpmn20Task.Script.Text = bpmn12SubProcess.Script ?? string.Empty;

            return bpmn20Task;
        }

        #endregion IConcreteTaskMapperToBpmn20 Members

        #region IConcreteTaskMapperToBpmn12 Members

        /// <summary>
        /// Converts Bpmn 2.0 Script Task to Bpmn 1.2
        /// </summary>
        /// <param name="bpmn20Task">Bpmn 2.0 Task</param>
        /// <returns>Bpmn 1.2 Task</returns>
        public PrireNor.PM.BusinessEntities.BPMN.Task ToBpmn12(
            BusinessEntities.BPMN20.Task bpmn20Task)
        {
            if (bpmn20Task == null)
            {
                throw new ArgumentNullException("bpmn20Task");
            }

            // Cast to the BPMN 2.0 script task before reading its Script.
            var bpmn20SubProcess = bpmn20Task.CastTo<BusinessEntities.BPMN20.ScriptTask>();

            var bpmn12Task = new PrireNor.PM.BusinessEntities.BPMN.ScriptTask();

            //Script
            if (bpmn20SubProcess.Script != null)
            {
                // Copied only when the 2.0 task has a Script object; without one, the 1.2 Script
                // keeps whatever value a new ScriptTask starts with. Null Text becomes an empty
                // string.
                bpmn12Task.Script = bpmn20SubProcess.Script.Text ?? string.Empty;
            }

            return bpmn12Task;
        }

        #endregion IConcreteTaskMapperToBpmn12 Members

        #endregion IConcreteTaskMapper Members
    }
}
