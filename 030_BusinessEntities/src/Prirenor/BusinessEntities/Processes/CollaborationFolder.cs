/*
 * Maps a folder of the BACOLLABFOLDER table, and the folders form a tree. Each folder may point to
 * a parent through IdParentFolder, and it lists its subfolders and the collaboration diagrams it
 * contains through Associations. The two list getters create empty lists on first read, so they
 * never return null.
 */
using System;
using System.Data.Linq.Mapping;
using System.Collections.Generic;


namespace Prirenor.BusinessEntities.Processes
{
    [Table(Name="BACOLLABFOLDER")]
    public class CollaborationFolder
    {
        #region Variables
        private int _id;
        private string _name;
        private int? _idParentFolder;
        private MetadataState _deploymentState;
        /// <summary>
        /// Each new folder gets a fresh random guid, which is replaced by the stored value when the
        /// folder is loaded.
        /// </summary>
        private Guid _guid = System.Guid.NewGuid();

        private CollaborationFolder _parentFolder;
        private List<CollaborationDiagram> _diagrams;
        private List<CollaborationFolder> _subFolders;

        #endregion

        #region Properties

        [Column(Name = "idCollabFolder", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [Column(Name = "guidCollabFolder")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        [Column(Name = "folderName", CanBeNull = false)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Nullable: a folder with no parent id matches no ParentFolder and sits at the top of the
        /// tree.
        /// </summary>
        [Column(Name = "idParentFolder")]
        public int? IdParentFolder
        {
            get { return _idParentFolder; }
            set { _idParentFolder = value; }
        }

        [Column(Name = "dplyCollabFolder")]
        public MetadataState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }


        /// <summary>
        /// The parent object and the parent id are separate members. Setting ParentFolder does not
        /// change IdParentFolder, so the caller has to keep the two in step.
        /// </summary>
        [Association(ThisKey = "IdParentFolder", OtherKey = "Id")]
        public CollaborationFolder ParentFolder
        {
            get { return _parentFolder; }
            set { _parentFolder = value; }
        }

        [Association(OtherKey = "IdContainingFolder")]
        public List<CollaborationDiagram> Diagrams
        {
            get
            {
                if (_diagrams == null)
                {
                    _diagrams = new List<CollaborationDiagram>();
                }
                return _diagrams;
            }
            set { _diagrams = value; }
        }

        /// <summary>
        /// Matches this folder's Id against each child's IdParentFolder, which is the same key
        /// ParentFolder uses in the other direction.
        /// </summary>
        [Association(OtherKey = "IdParentFolder")]
        public List<CollaborationFolder> SubFolders
        {
            get
            {
                if (_subFolders == null)
                {
                    _subFolders = new List<CollaborationFolder>();
                }
                return _subFolders;
            }
            set { _subFolders = value; }
        }

        #endregion
    }
}
