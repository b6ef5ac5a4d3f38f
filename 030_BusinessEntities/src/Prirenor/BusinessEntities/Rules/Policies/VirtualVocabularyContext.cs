/*
 * Vocabulary context created in code from an XPath. Both constructors call the short base
 * constructor with id 0 and parent id 0, and pass the XPath as the name, so the name, display
 * name, description and XPath are all that same string. Each links the parent context object
 * directly.
 */
namespace Prirenor.BusinessEntities.Rules.Policies
{
    public class VirtualVocabularyContext : VocabularyContext
    {
        private bool bIsFact;
        public bool IsFact
        {
            get { return bIsFact; }

        }

        /// <summary>
        /// This form always marks the context as a fact; the four-argument form lets the caller
        /// choose.
        /// </summary>
        public VirtualVocabularyContext(string xPath, int idEntity, VocabularyContext parentContext)
            : base (0, xPath, idEntity, xPath,0)
        {
            this.parentContext = parentContext;
            bIsFact = true;
        }

        public VirtualVocabularyContext(string xPath, int idEntity, VocabularyContext parentContext, bool bIsFact)
            : base(0, xPath, idEntity, xPath,0)
        {
            this.parentContext = parentContext;
            this.bIsFact = bIsFact;
        }
    }
}
