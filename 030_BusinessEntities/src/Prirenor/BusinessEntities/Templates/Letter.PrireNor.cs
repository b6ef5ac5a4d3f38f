/*
 * Maps a BIZLETTER row for LINQ to SQL: a named letter template whose file content is kept as a
 * byte array, with an optional context entity id and deployment flags.
 */
using System;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Templates
{
    [Table(Name = "BIZLETTER")]
    public class Letter
    {
        #region Constructores

        public Letter()
        {

        }

        #endregion

        #region Atributos

        private Int32 _idLetter;
        private String _templateName;
        private Guid _guid;
        /// <summary>
        /// The whole template file is held in memory as one array. The property returns the same
        /// array it stores, so any change made through the returned reference also changes this
        /// object.
        /// </summary>
        private Byte[] _templateFile;
        /// <summary>
        /// Nullable, so a letter may have no context entity. Null, not zero, marks that case.
        /// </summary>
        private Int32? _idContextEnt;
        private MetadataDeploymentState _deploymentState;

        #endregion

        #region Propiedades

        /// <summary>
        /// The database generates this key on insert. It stays zero on a new object until
        /// SubmitChanges returns the value.
        /// </summary>
        [Column(Name = "idBizLetter", IsDbGenerated = true, IsPrimaryKey = true)]
        public Int32 IdLetter
        {
            get { return _idLetter; }
            set { _idLetter = value; }
        }

        [Column(Name = "blTemplateName", CanBeNull = false)]
        public String TemplateName
        {
            get { return _templateName; }
            set { _templateName = value; }
        }

        [Column(Name = "guidBizLetter")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        [Column(Name = "blTemplateFile")]
        public Byte[] TemplateFile
        {
            get { return _templateFile; }
            set { _templateFile = value; }
        }

        [Column(Name = "idContextEnt")]
        public Int32? IdContextEnt
        {
            get { return _idContextEnt; }
            set { _idContextEnt = value; }
        }

        /// <summary>
        /// Combined flags. For example, ExistsInDev | Published is 1 + 512 = 513.
        /// </summary>
        [Column(Name = "dplyBizLetter")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        #endregion
    }
}
