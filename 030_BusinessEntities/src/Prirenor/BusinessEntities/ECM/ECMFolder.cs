/*
 * Maps two LINQ to SQL tables. BAECMFOLDER holds a named folder in an ECM repository, and
 * BAECMFOLDERPARAMETER holds the definition of one folder parameter, with a default value and a
 * required flag. ECMFolder reaches its ECMFolderParameterValue rows through ParameterValues,
 * matched where their IdBAECMFolder equals this Id. Each of those values points back to its
 * ECMFolderParameter definition.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.ECM
{
	[Table(Name="BAECMFOLDER")]
	public class ECMFolder
	{
        #region Private Members

        private Int32 _id;
        private Int32 _idBAECMRepository;
        private string _folderName;
        private string _folderDisplayName;
        private Guid _guidBAECMFolder;
        private Int32? _dplyBAECMFolder;
        /// <summary>
        /// Starts as an empty list, so a new folder can be iterated without a null check. The
        /// setter stores the given reference as it is, so the list can still be replaced by null.
        /// </summary>
        private List<ECMFolderParameterValue> parametervalues = new List<ECMFolderParameterValue>();

        #endregion

        #region Getters and Setters

        [Column(Name = "idBAECMFolder", IsDbGenerated = true, IsPrimaryKey = true)]
        public Int32 Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Key of the owning repository; no Association is declared for it, so the repository must
        /// be loaded separately.
        /// </summary>
        [Column(Name = "idBAECMRepository")]
        public Int32 IdBAECMRepository
        {
            get { return _idBAECMRepository; }
            set { _idBAECMRepository = value; }
        }

        [Column(Name = "folderName")]
        public string FolderName
        {
            get { return _folderName; }
            set { _folderName = value; }
        }

        [Column(Name = "folderDisplayName")]
        public string FolderDisplayName
        {
            get { return _folderDisplayName; }
            set { _folderDisplayName = value; }
        }

        [Column(Name = "guidBAECMFolder")]
        public Guid GuidBAECMFolder
        {
            get { return _guidBAECMFolder; }
            set { _guidBAECMFolder = value; }
        }

        [Column(Name = "dplyBAECMFolder")]
        public Int32? DplyBAECMFolder
        {
            get { return _dplyBAECMFolder; }
            set { _dplyBAECMFolder = value; }
        }

        /// <summary>
        /// Joins on ECMFolderParameterValue.IdBAECMFolder, a nullable int compared with this int
        /// Id, so values whose folder id is null belong to no folder.
        /// </summary>
        [Association(OtherKey = "IdBAECMFolder")]
        public List<ECMFolderParameterValue> ParameterValues
        {
            get { return  parametervalues; }
            set { parametervalues = value; }
        } 
     #endregion
	}
    [Table(Name = "BAECMFOLDERPARAMETER")]
    public class ECMFolderParameter
    {
        #region Local Variables

        private Int32 _id;
        private string _paramName;
        private string _defaultValue;
        private Boolean _paramRequired;
     #endregion

        #region Getters and Setters

        /// <summary>
        /// Unlike ECMFolder.Id, this key has no IsDbGenerated, so LINQ to SQL inserts whatever Id
        /// the caller assigned.
        /// </summary>
        [Column(Name = "idBAFolderParameter", IsPrimaryKey = true)]
        public Int32 Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// CanBeNull = false makes ParamName required in the mapping, while DefaultValue may be
        /// null.
        /// </summary>
        [Column(Name = "paramName", CanBeNull = false)]
        public string ParamName
        {
            get { return _paramName; }
            set { _paramName = value; }
        }

        [Column(Name = "defaultValue")]
        public string DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }

        /// <summary>
        /// Non-nullable bool, so a definition whose flag was never set maps to false.
        /// </summary>
        [Column(Name = "paramRequired")]
        public Boolean ParamRequired
        {
            get { return _paramRequired; }
            set { _paramRequired = value; }
        }
	 #endregion
    }
}
