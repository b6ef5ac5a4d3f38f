using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.UI.Common;


namespace PrireNor.PM.BusinessEntities.Interfaces
{
    /// <summary>
    /// Define the common operations that any user interface component that manages BPMN elements should support.
    /// </summary>
    /// <version>2.5</version>
    public interface IBpmnStencil
    {
        /// <summary>
        /// Aplly the real look the user will view (Process Designer, etc).
        /// </summary>
        /// <param name="userMode">User mode.</param>
        void SetUserMode(UserMode userMode);
    }
}
