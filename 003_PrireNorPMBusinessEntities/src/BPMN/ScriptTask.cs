using System;

namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Clone and CopyFrom follow the pattern used by all elements: base fields first, then the
	/// fields specific to this type.
	/// </summary>
	[Serializable]
	public class ScriptTask : Task
	{

		#region Public Properties

		/// <summary>
		/// Obtiene el tipo de elemento
		/// </summary>
		public override ElementType ElementType
		{
			get { return ElementType.ScriptTask; }
		}

		/// <summary>
		/// Gets the type of the task.
		/// </summary>
		/// <value>The type of the task.</value>
		public override TaskType TaskType
		{
			get
			{
				return TaskType.Script;
			}
		}

		/// <summary>
		/// Script que ejecuta la tarea
		/// </summary>
		private string script;
		public string Script
		{
			get { return script; }
			set { script = value; }
		} 
		

		#endregion

		#region Public Methods

		/// <summary>
		/// Copias las propiedades de un objeto
		/// </summary>
		/// <param name="obj">Objeto a copiar</param>
		public override void CopyFrom(object obj)
		{
			//Copy base
			base.CopyFrom(obj);

			//Validates type of activity
			ScriptTask script = obj as ScriptTask;
			// For a source that is not a ScriptTask, only the base fields are copied and script
			// keeps its current value.
			if (script != null)
			{	
				//Copy properties
				this.script = script.script;
			}
		}

		/// <summary>
		/// Clona el objeto
		/// </summary>
		/// <returns>Clon del objeto</returns>
		public override object Clone()
		{
			// Clone builds a fresh instance and reuses CopyFrom, so new fields must be added to
			// CopyFrom to be cloned.
			ScriptTask clone = new ScriptTask();
			clone.CopyFrom(this);

			return clone;
		}

		#endregion
	}
}
