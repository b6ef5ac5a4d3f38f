/*
 * Condition holding one letter template, which LetterBindingVO.getLetterTemplate reads to match
 * template ids.
 */
namespace PrireNor.Defs.Templates
{
    public class LetterConditionVO : TemplateConditionVO
    {
        #region Properties

        private LetterTemplateVO template;

        public LetterTemplateVO Template
        {
            get { return template; }
            set { template = value; }
        }

        #endregion
    }
}
