/*
 * Pairs a workflow display name with a VocabularyInfo; the constructor stores both as passed.
 */
namespace PrireNor.Web.Interfaces.Vocabulary.Model
{
    public class WorkflowInfo
    {
        public string displayName { get; set; }
        public VocabularyInfo vocabulary { get; set; }

        public WorkflowInfo(string displayName, VocabularyInfo vocabulary)
        {	
            this.displayName = displayName;
            this.vocabulary = vocabulary;
        }
    }
}
