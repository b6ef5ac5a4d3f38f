/*
 * Letter binding: adds an XPath and looks up letter templates through the inherited conditions.
 */
namespace PrireNor.Defs.Templates
{
    public class LetterBindingVO : TemplateBindingVO
    {
        protected string xPath;
        public string XPath
        {
            get { return xPath; }
            set { xPath = value; }
        }     

        /// <summary>
        /// First matching Id wins, else null; each condition must be a LetterConditionVO or the
        /// foreach cast throws.
        /// </summary>
        public LetterTemplateVO getLetterTemplate(int idLetterTemplate)
        {
            foreach (LetterConditionVO condition in conditions)
            {
                if (condition.Template.Id == idLetterTemplate)
                {
                    return condition.Template;
                }
            }

            return null;
        }
    }
}
