/*
 * Message binding that adds mail settings (CC, BCC, From, copy to current assignee), fact mode,
 * grid data and an XPath string to the shared binding data. ToXPaths and GetFirstXPath both read
 * XPath as a semicolon-separated list and keep only entries containing '<', with the angle
 * brackets removed. XPath must be set before either is used, since a null value makes Split throw.
 */
using System;
using System.Collections.Generic;
using Prirenor.Metadata.MessageTemplate;

namespace PrireNor.Defs.Templates
{
    public class MessageTemplateBindingVO : TemplateBindingVO
    {
        #region Variables

        /// <summary>
        /// CC and BCC start as empty strings rather than null; From has no default and stays null
        /// until set.
        /// </summary>
        protected string cc = "";
        protected bool copytoassignee;
        protected string bcc = "";
        protected string xPath;
        protected bool factmode;
        protected int idfactentity;
        public string[] ToXPaths
        {
            get
            {
                return GetXPaths();
            }
        }

        #endregion
        /// <summary>
        /// Example: "a;&lt;Case.Mail&gt;;&lt;x&gt;" yields ["Case.Mail", "x"]; every '&lt;' and
        /// '&gt;' in a kept entry is removed, and entries without '&lt;' are dropped.
        /// </summary>
        private string[] GetXPaths()
        {

            List<string> listOfPaths = new List<string>();

            string[] paths = xPath.Split(new char[] { ';' });
            for (int i = 0; i < paths.Length; i++)
            {
                if (paths[i].Contains("<"))
                {
                    listOfPaths.Add(paths[i].Replace("<", "").Replace(">", ""));
                }
            }

            return listOfPaths.ToArray();
        }
        #region Properties

        public bool CopyToCurrentAssignee
        {
            get { return copytoassignee; }
            set { copytoassignee = value; }
        }

        public string CC
        {
            get { return cc; }
            set { cc = value; }
        }

        public string BCC
        {
            get { return bcc; }
            set { bcc = value;}
        }


        public string From { get; set; }

        public string XPath
        {
            get { return xPath; }
            set { xPath = value; }
        }

        public bool FactMode
        {
            get { return factmode; }
            set { factmode = value; }
        }



        public int IdFactEntity
        {
            get { return idfactentity; }
            set { idfactentity = value; }
        }


        public List<GridMessageTemplate> GridsData { get; set; }

        #endregion

        #region Logic

        /// <summary>
        /// Same filter as GetXPaths but stops at the first hit; returns an empty string when no
        /// entry contains '&lt;'.
        /// </summary>
        public string GetFirstXPath() 
        {
            string result = "";
            string[] paths = xPath.Split(new char[] { ';' });
            for (int i = 0; i < paths.Length; i++)
            {
                if (paths[i].Contains("<"))
                {
                    return paths[i].Replace("<", "").Replace(">", "");
                }
            }

            return result;
        }

        /// <summary>
        /// First matching Id wins, else null; each condition must be a MessageTemplateConditionVO
        /// or the foreach cast throws.
        /// </summary>
        public MessageTemplateVO getMessageTemplate(int idMessageTemplate)
        {
            foreach (MessageTemplateConditionVO condition in conditions)
            {
                if (condition.Template.Id == idMessageTemplate)
                {
                    return condition.Template;
                }
            }

            return null;
        }


        #endregion
    }
}
