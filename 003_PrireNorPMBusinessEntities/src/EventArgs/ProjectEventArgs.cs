/*
 * Carries a Project as event data for project events. Cloning goes through the copy constructor,
 * which copies the Project reference rather than the project itself.
 */
using System;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BackwardCompatibility;
using PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties;

namespace PrireNor.PM.BusinessEntities.EventArgs{
	/// <summary>
	/// Event Argument when a Project is created, deleted or updated.
	/// </summary>    
	public class ProjectEventArgs: BaseEventArgs
	{
        #region Class Members;
		private Project project;     
        #endregion

        #region Class constructor
        public ProjectEventArgs()
            : base() { }

        public ProjectEventArgs(Project project)
        {
            this.project = project;
        }

        /// <summary>
        /// BaseEventArgs(prototype) calls the virtual CopyFrom, so the override below copies the
        /// project before this empty body runs.
        /// </summary>
        public ProjectEventArgs(ProjectEventArgs prototype) : base (prototype)
        { }
        #endregion

        #region Class Properties

		/// <summary>
		/// Getter and setter for the Project
		/// </summary>
		public Project Project
		{
			get { return this.project;}
			set {this.project = value;}
		}
   
        #endregion

        #region ICopiable Members

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
            ProjectEventArgs args = obj as ProjectEventArgs;
            
            if (args != null)
            {
				// Copies the reference, so both event args point to the same Project instance.
				this.project = args.project;
            }
        }

        #endregion

        #region ICloneable Members

		/// <summary>
		/// Shallow copy via the copy constructor; the project is shared, not cloned.
		/// </summary>
		public override object Clone()
		{
			return new ProjectEventArgs(this);
		}

		#endregion
    }
}
