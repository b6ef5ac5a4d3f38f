using System;
using System.Collections.Generic;
using Prirenor.UtilCommon.JSON;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.QuickAction.Model;

namespace PrireNor.Web.Interfaces.QuickAction
{
    /// <summary>
    /// Quick actions of the tasks (the buttons a task shows in the inbox and on its form).
    /// </summary>
    public interface IQuickActionManager
    {
        /// <summary>
        /// Gets the quick actions of the given tasks, one JSON object per action tagged with its idTask.
        /// </summary>
        JSONArray GetActionsByListIdTask(HashSet<int> listIdTask);

        /// <summary>
        /// Gets the quick actions of a task by its guid.
        /// </summary>
        List<QuickActionVO> GetActionsByGuidTask(Guid guidTask);

        /// <summary>
        /// Gets the quick actions of a task by its id.
        /// </summary>
        List<QuickActionVO> GetActionsByIdTask(int idTask);

        /// <summary>
        /// Gets the quick actions of the task of a work item.
        /// </summary>
        List<QuickActionVO> GetActionsByWorkItem(int idCase, long idWorkItem, ICredential credential);
    }
}
