/*
 * Pairs a vocabulary with a list of applications. The constructor copies the list, so later
 * changes made by the caller do not show here. A null list throws ArgumentNullException.
 */
using System.Collections.Generic;

namespace PrireNor.Web.Interfaces.Vocabulary.Model
{
    public class VocabularyApplicationsVO
    {
        public VocabularyInfo vocabulary { get; set; }
        public List<ApplicationInfo> applications { get; set; }

        public VocabularyApplicationsVO(VocabularyInfo vocabulary, List<ApplicationInfo> applications)
        {
            this.vocabulary = vocabulary;
            this.applications = new List<ApplicationInfo>(applications);
        }
    }
}
