using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.WorkPortal
{
    /// <summary>
    /// Class that represents objet (folder) that is applied for temporary caseworker solutions
    /// </summary>
    [Table(Name = "BAWPFOLDERCASE")]
    public class FolderCase
    {
        #region Contructors
        /// <summary>
        /// Initializes a new instance of the <see cref="FolderCase"/> class.
        /// </summary>
        public FolderCase()
        {

        }
        #endregion

        #region Properties
        private int _id;
        private int _idFolder;
        private int? _idCase;

        /// <summary>
        /// Generated on insert.
        /// </summary>
        [Column(Name = "idBAWPFolderCase", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Non-nullable folder reference. Zero means unset.
        /// </summary>
        [Column(Name = "idBAWPFolder")]
        public int IdFolder
        {
            get { return _idFolder; }
            set { _idFolder = value; }
        }

        /// <summary>
        /// Nullable, so a folder row can exist with no case attached.
        /// </summary>
        [Column(Name = "idCase")]
        public int? IdCase
        {
            get { return _idCase; }
            set { _idCase = value; }
        }

        #endregion

    }
}
