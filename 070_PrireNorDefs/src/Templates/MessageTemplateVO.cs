/*
 * Plain data holder for a message template: ids for itself, its binding and its context entity,
 * plus name, RTF code, subject and culture.
 */
namespace PrireNor.Defs.Templates
{
    public class MessageTemplateVO
    {
        #region Variables

        private int id;
        private string name;
        private int idContextEntity;
        private string rtfCode;
        private string templateSubject;
        /// <summary>
        /// Binding id; the full constructor fills it from its idBinding argument.
        /// </summary>
        private int idmessagetemplatebinding;
        private string culture;

        #endregion

        #region Properties

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public int IdMessageTemplateBinding
        {
            get { return idmessagetemplatebinding; }
            set { idmessagetemplatebinding = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int IdContextEntity
        {
            get { return idContextEntity; }
            set { idContextEntity = value; }
        }

        public string RTFCode
        {
            get { return rtfCode; }
            set { rtfCode = value; }
        }

        public string TemplateSubject
        {
            get { return templateSubject; }
            set { templateSubject = value; }
        }

        public string Culture
        {
            get { return culture; }
            set { culture = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Leaves the ids at 0 and every string null until they are set.
        /// </summary>
        public MessageTemplateVO() { }

        /// <summary>
        /// Culture is not a parameter, so it stays null until assigned afterwards; IdContextEntity
        /// goes through its plain setter, which stores the same value a field write would.
        /// </summary>
        public MessageTemplateVO(int id, int idBinding, string name, int idContextEntity, string rtfCode, string templateSubject)
        {
            this.id = id;
            this.idmessagetemplatebinding = idBinding;
            this.name = name;
            this.IdContextEntity = idContextEntity;
            this.rtfCode = rtfCode;
            this.templateSubject = templateSubject;
        }

        #endregion
    }
}
