/*
 * Condition holding one message template, which MessageTemplateBindingVO.getMessageTemplate reads
 * to match template ids.
 */
namespace PrireNor.Defs.Templates
{
    public class MessageTemplateConditionVO : TemplateConditionVO
    {
        #region Properties

        private MessageTemplateVO template;

        public MessageTemplateVO Template
        {
            get { return template; }
            set { template = value; }
        }

        #endregion
    }
}
