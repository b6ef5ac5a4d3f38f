/*
 * Names a vocabulary and lists WorkflowInfo entries. Unlike VocabularyApplicationsVO, the
 * workflows list is stored by reference, not copied.
 */
using System.Collections.Generic;

namespace PrireNor.Web.Interfaces.Vocabulary.Model
{
    public class VocabularyProcessesVO
    {
        public string displayName { get; set; }
        public List<WorkflowInfo> workflows { get; set; }

        public VocabularyProcessesVO(string displayName, List<WorkflowInfo> workflows)
        {
            this.displayName = displayName;
            this.workflows = workflows;
        }
    }
}
