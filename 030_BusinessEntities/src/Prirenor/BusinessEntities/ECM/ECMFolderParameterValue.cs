/*
 * Maps a BAECMFOLDERPARAMETERVALUE row, which holds the value that one folder parameter takes,
 * optionally for one environment. It ties an ECMFolder, through IdBAECMFolder, to an
 * ECMFolderParameter definition. FolderParameter loads that definition by matching
 * IdBAFolderParameter against the definition's Id.
 */
using System;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.ECM
{
	[Table(Name="BAECMFOLDERPARAMETERVALUE")]
	public class ECMFolderParameterValue
	{
        #region local variables

        private Int32 _id;
        /// <summary>
        /// All three foreign keys are nullable, so a value row can exist without a folder,
        /// parameter or environment.
        /// </summary>
        private Int32? _idBAECMFolder;
        private Int32? _idBAFolderParameter;
        private Int32? _idBAEnvironment;
        private string _parameterValue;
        private Guid _guidBAECMFolderParameterValue;
        private Int32? _dplyBAECMFolderParameterValue;
        private ECMFolderParameter _folderParameter;
        #endregion

        #region Getters and Setters

        [Column(Name = "idBAECMFolderParameterValue", IsDbGenerated = true, IsPrimaryKey = true)]
        public Int32 Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [Column(Name = "idBAECMFolder")]
        public Int32? IdBAECMFolder
        {
            get { return _idBAECMFolder; }
            set { _idBAECMFolder = value; }
        }


        [Column(Name = "idBAFolderParameter")]
        public Int32? IdBAFolderParameter
        {
            get { return _idBAFolderParameter; }
            set { _idBAFolderParameter = value; }
        }


        /// <summary>
        /// Scopes the value to one environment, or to none when null. Nothing in this class stops
        /// two rows for the same folder, parameter and environment.
        /// </summary>
        [Column(Name = "idBAEnvironment")]
        public Int32? IdBAEnvironment
        {
            get { return _idBAEnvironment; }
            set { _idBAEnvironment = value; }
        }


        /// <summary>
        /// Held as a string, like ECMFolderParameter.DefaultValue.
        /// </summary>
        [Column(Name = "parameterValue")]
        public string ParameterValue
        {
            get { return _parameterValue; }
            set { _parameterValue = value; }
        }


        [Column(Name = "guidBAECMFolderParameterValue")]
        public Guid GuidBAECMFolderParameterValue
        {
            get { return _guidBAECMFolderParameterValue; }
            set { _guidBAECMFolderParameterValue = value; }
        }


        [Column(Name = "dplyBAECMFolderParameterValue")]
        public Int32? DplyBAECMFolderParameterValue
        {
            get { return _dplyBAECMFolderParameterValue; }
            set { _dplyBAECMFolderParameterValue = value; }
        }

        /// <summary>
        /// ThisKey is the nullable IdBAFolderParameter; when it is null, no definition matches and
        /// FolderParameter stays null.
        /// </summary>
        [Association(OtherKey = "Id", ThisKey = "IdBAFolderParameter")]
        public ECMFolderParameter FolderParameter
        {
            get { return _folderParameter; }
            set { _folderParameter = value; }
        }
    } 
    #endregion
}
