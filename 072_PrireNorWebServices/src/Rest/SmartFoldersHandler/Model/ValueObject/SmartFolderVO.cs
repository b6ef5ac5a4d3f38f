/*
 * Describes one node of the folder tree returned to the client: its id, parent id, display name,
 * the URL that opens it, and its child nodes. The assembler builds these nodes recursively. The
 * serializer walks ChildsSmartFolders and reads its Count, so any node passed there needs a
 * non-null list, even an empty one.
 */
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.SmartFoldersHandler.Model.ValueObject
{
    public class SmartFolderVO
    {
        #region Atributes

        private int _id;

        private int _idParent;

        private string _name;

        /// <summary>
        /// The assembler fills this with either a smart-folder query string or a custom-folder
        /// handler URL, and the serializer writes it under the key urlParameters.
        /// </summary>
        private string _hRef;

        private List<SmartFolderVO> _childsSmartFolders;

        #endregion Atributes

        /// <summary>
        /// Gets or sets the id
        /// </summary>
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Gets or sets the parent id
        /// </summary>
        public int IdParent
        {
            get { return _idParent; }
            set { _idParent = value; }
        }

        /// <summary>
        /// Gets or sets the folder name
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Gets or sets the folder url
        /// </summary>
        public string HRef
        {
            get { return _hRef; }
            set { _hRef = value; }
        }

        /// <summary>
        /// Gets or sets the SmartFolderVO´s list
        /// </summary>
        public List<SmartFolderVO> ChildsSmartFolders
        {
            get { return _childsSmartFolders; }
            set { _childsSmartFolders = value; }
        }

        /// <summary>
        /// Leaves ChildsSmartFolders null, so a node built this way needs a list assigned before
        /// serialization.
        /// </summary>
        public SmartFolderVO()
        {

        }

        /// <summary>
        /// Constructs the folder
        /// </summary>
        /// <param name="id">Folder id</param>
        /// <param name="idParent">Parent folder id</param>
        /// <param name="name">Folder name</param>
        /// <param name="hRef">Folder url</param>
        /// <param name="childsSmartFolders">Child folders</param>
        public SmartFolderVO(int id, int idParent, string name, string hRef, List<SmartFolderVO> childsSmartFolders)
        {
            Id = id;
            IdParent = idParent;
            Name = name;
            HRef = hRef;
            ChildsSmartFolders = childsSmartFolders;
        }
    }
}
