/*
 * Converts a BPMN script task into an XPDL TaskScript and back. The script text is stored as an
 * array of lines split on Environment.NewLine, and loading joins those lines again, so the text
 * round-trips.
 */
using System;
using System.Linq;
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN20;
using XpdlTaskScript = PrireNor.PM.BusinessEntities.XPDL.TaskScript;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities.Tasks
{
	class ScriptTaskAdapter : Interfaces.IConcreteTaskAdapter
	{
		public object PersistConcreteTaskItem(Task bpmnTask)
		{
			var bpmnScriptTask = bpmnTask.CastTo<ScriptTask>();

			var scriptTask = new XpdlTaskScript();

			// The XPDL Script is left unset when the task has no script or no text, rather than
			// being written as an empty expression.
			if (bpmnScriptTask.Script != null && bpmnScriptTask.Script.Text != null)
			{
				scriptTask.Script = new PrireNor.PM.BusinessEntities.XPDL22.ExpressionType
										{
											Text = bpmnScriptTask.Script.Text.Split(new[] { Environment.NewLine }, StringSplitOptions.None)
										};
			}

			return scriptTask;
		}

		public Task LoadConcreteTask(object xpdlTaskItem)
		{
			var scriptTask = xpdlTaskItem.CastTo<XpdlTaskScript>();
			var bpmnScriptTask = new ScriptTask();

			if (scriptTask.Script != null && scriptTask.Script.Text != null)
			{
				// The line array is joined with the same Environment.NewLine that
				// PersistConcreteTaskItem split on.
				bpmnScriptTask.Script.Text = string.Join(Environment.NewLine, scriptTask.Script.Text);
			}

			return bpmnScriptTask;
		}
	}
}
