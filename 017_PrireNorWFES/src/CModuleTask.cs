using PrireNor.Log;
using PrireNor.Defs;
using PrireNor.Rules;

using PrireNor.EntityManager;

namespace PrireNor.WFES
{
	/// <summary>
	/// Launches a sub-process from the definition set on the task.
	/// </summary>
	public class CModuleTask : CTask
	{
		#region Properties

		/// <summary>
		/// Class id of the definition; used only when SubProcDefIdToCreate is 0.
		/// </summary>
		protected internal int iSubProcDefClassIdToCreate;

		public int SubProcDefClassIdToCreate
		{
			set { iSubProcDefClassIdToCreate = value; }
			get { return iSubProcDefClassIdToCreate; }
		}

		/// <summary>
		/// Exact definition id; any non-zero value takes precedence over the class id.
		/// </summary>
		protected internal int iSubProcDefIdToCreate;

		public int SubProcDefIdToCreate
		{
			set { iSubProcDefIdToCreate = value; }
			get { return iSubProcDefIdToCreate; }
		}

		protected internal ESubProcessType subProcessTypeToCreate;

		public ESubProcessType SubProcessTypeToCreate
		{
			set { subProcessTypeToCreate = value; }
			get { return subProcessTypeToCreate; }
		}
		#endregion
		#region Constructors | Constructores

		public CModuleTask() : base() 
		{
		}
		#endregion
		#region Event's methods | Métodos de Eventos
		/// <summary>
		/// When a new instance reaches a decision step, this is the point where we are going to 
		/// evaluate what paths we are going to use according to the model properties determined on the model
		/// </summary>
		/// <param name="tskEvt">Task event</param>		
		/// <param name="workItem">Workitem</param>		
		public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
		{
			doModule(workItem);
		}
		/// <summary>
		/// Inicia el espejo (o sub proceso) definido en la tarea
		/// </summary>
		/// <param name="workItem">Workitem actual</param>
		private void doModule(CWorkItem workItem)
		{
            // A null workitem does nothing; a definition that cannot be found fails when its
            // initial task is read.
            if (workItem != null)
            {
                CProcessDefinition procDef = null;
                // 0 means no version is pinned, so the current definition for the class is used.
                if (SubProcDefIdToCreate == 0)
                {
                    procDef = CProcessDefinitionManager.getProcessDefinition(workItem.Process.WorkingCredential, SubProcDefClassIdToCreate);
                }
                else
                {
                    procDef = CProcessDefinitionManager.GetExactProcessDefinition(workItem.Process.WorkingCredential, SubProcDefIdToCreate);
                }
                //Artf88816 Restriction: it valids the possible actions before creates a separate sub process instance.
                workItem.Process.goToTask(0, procDef.getInitialTaskId(), 0, workItem, false, false);
            }
		}		
		#endregion
	}

}
