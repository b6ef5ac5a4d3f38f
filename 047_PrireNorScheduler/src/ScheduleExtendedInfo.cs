namespace PrireNor.Scheduler
{
	/// <summary>
	/// Contiene información extendida relacionada con durante ejecución de schedule.
	/// </summary>
	public class ScheduleExtendedInfo
	{
		/// <summary>
		/// Defaults to true, so a schedule with no stored extended info counts as having an active
		/// workflow.
		/// </summary>
		private bool activeWorkflow = true;

		public bool ActiveWorkflow
		{
			get { return this.activeWorkflow; }
			set { this.activeWorkflow = value; }
		}
	}
}
