/*
 * Serializable folder node holding an id, parent id, name, owning user id and a cases count, each
 * read and written through plain get/set pairs.
 */
using System;

namespace PrireNor.WorkPortal.ValueObject
{
    /// <summary>
    /// Summary description for WPFolderTO.
    /// </summary>
    [Serializable]
    public class WPFolderTO : IWPFolder
    {
        #region Attributes

        private int idWPFolder;
        private int idWPParentFolder;
        private string WPFolderName;
        private int idUser;

        /// <summary>
        /// Not set by the constructor, so it stays 0 until setCasesCounter is called.
        /// </summary>
        private int casesCounter;
        #endregion

        #region Setters
        public void setCasesCounter(int casesCounter)
        {
            this.casesCounter = casesCounter;
        }
        
        public void setId(int idWPFolder)
        {
            this.idWPFolder = idWPFolder;
        }

        public void setIdParent(int idWPParentFolder)
        {
            this.idWPParentFolder = idWPParentFolder;
        }

        public void setName(string WPFolderName)
        {
            this.WPFolderName = WPFolderName;
        }

        public void setIdUser(int idUser)
        {
            this.idUser = idUser;
        }
        #endregion

        #region Getters
        public int getCasesCounter()
        {
            return this.casesCounter;
        }

        public int getId()
        {
            return this.idWPFolder;
        }

        public int getIdParent()
        {
            return this.idWPParentFolder;
        }

        public string getName()
        {
            return this.WPFolderName;
        }

        public int getIdUser()
        {
            return this.idUser;
        }
        #endregion

        /// <summary>
        /// Both ids and the user start at -1 and the name at an empty string, so getName() on a
        /// fresh folder never returns null.
        /// </summary>
        public WPFolderTO()
        {
            idWPFolder = -1;
            idWPParentFolder = -1;
            WPFolderName = string.Empty;
            idUser = -1;
        }
    }
}
