using System;

namespace Prirenor.MD.Services.ProcessModeler
{
    /// <summary>
    /// Upgrades process models to PD, either all processes at once or one workflow or workflow
    /// class by Guid.
    /// </summary>
    public interface IProcessModelerUpgradeServices
    {
        /// <summary>
        /// Upgrades the complete Processes version list.
        /// </summary>
        void Upgrade();

        /// <summary>
        /// Upgrades the workfolow ProcessModeler to PD.
        /// </summary>
        /// <param name="guidWorkFlow">The Workflow identifier.</param>
        void UpgradeProcess(Guid guidWorkFlow);


        /// <summary>
        /// Upgrades the workfolow class ProcessModeler to PD.
        /// </summary>
        /// <param name="guidWorkFlowClass">The Workflow class identifier.</param>
        void UpgradeProcessClass(Guid guidWorkFlowClass);
    }

}
