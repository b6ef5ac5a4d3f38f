/*
 * Groups an application Guid and display name with a VocabularyInfo. The constructor stores all
 * three values as passed, with no null checks.
 */
using System;

namespace PrireNor.Web.Interfaces.Vocabulary.Model
{
    public class ApplicationInfo
    {
        public Guid id { get; set; }
        public string displayName { get; set; }
        public VocabularyInfo vocabulary { get; set; }

        public ApplicationInfo(Guid id, string displayName, VocabularyInfo vocabulary)
        {	
            this.id = id;
            this.displayName = displayName;
            this.vocabulary = vocabulary;
        }
    }
}
