/*
 * Plain data holder for a letter template's id, name, context entity id and RTF code.
 */
namespace PrireNor.Defs.Templates
{
    public class LetterTemplateVO 
    {


        #region Variables

        private int id;
        private string name;
        private int idContextEntity;
        private string rtfCode;

        #endregion

        #region Properties

        public int Id
        {
            get { return id; }
            set { id = value; }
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

        #endregion

        #region Constructor

        /// <summary>
        /// Leaves the ids at 0 and Name and RTFCode null until they are set.
        /// </summary>
        public LetterTemplateVO() { }

        /// <summary>
        /// Sets the fields directly except IdContextEntity, which goes through its property; that
        /// setter only stores the value, so the result is the same as a field write.
        /// </summary>
        public LetterTemplateVO(int id, string name, int idContextEntity, string rtfCode)
        {
            this.id = id;
            this.name = name;
            this.IdContextEntity = idContextEntity;
            this.rtfCode = rtfCode;
        }

        #endregion
    }
}
