using System;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Globalization
{
    /// <summary>
    /// Mapping Table LGENTITYDATA
    /// </summary>
    [Table(Name = "LGENTITYDATA")]
    public class LocalizationResourceEntityData
    {
        /// <summary>
        /// Identity
        /// </summary>
        private int _id;
        /// <summary>
        /// Id Language
        /// </summary>
        private int _idLgLanguage;
        /// <summary>
        /// Id Entity Metadata
        /// </summary>
        private int _idLgEntityMetadata;
        /// <summary>
        /// Id Campo Pk
        /// </summary>
        private string _idSurrogateKey;
        /// <summary>
        /// Nombre Campo a traducir
        /// </summary>
        private string _resValue;
        private Guid _guid;
        private MetadataDeploymentState _deploymentState;

        /// <summary>
        /// LINQ to SQL needs a public parameterless constructor to build instances from rows.
        /// </summary>
        public LocalizationResourceEntityData()
        {
        }

        /// <summary>
        /// Id LocalizationResourceEntityData
        /// </summary>
        [Column(Name = "idLgEntityData", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            // This is database-generated (IsDbGenerated), so any value set before insert is
            // replaced by the one the database assigns.
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Id Language
        /// </summary>
        [Column(Name = "idLgLanguage")]
        public int IdLgLanguage
        {
            get { return _idLgLanguage; }
            set { _idLgLanguage = value; }
        }

        /// <summary>
        /// The LocalizationResourceEntityMetadata Id
        /// </summary>
        [Column(Name = "idLgEntityMetadata")]
        public int IdLgEntityMetadata
        {
            get { return _idLgEntityMetadata; }
            set { _idLgEntityMetadata = value; }
        }

        /// <summary>
        /// Surrogate primary key
        /// </summary>
        [Column(Name = "idSurrogateKey", CanBeNull = false)]
        public string IdSurrogateKey
        {
            // The surrogate key is held as text here, while LocalizationResourceMDData holds its
            // own as an int. Compare this one as a string.
            get { return _idSurrogateKey; }
            set { _idSurrogateKey = value; }
        }

        /// <summary>
        /// Column Name to translate
        /// </summary>
        [Column(Name = "resValue", CanBeNull = false)]
        public string ResValue
        {
            // With CanBeNull = false, queries treat the translated value as never null. Set it
            // before insert, even if it is only empty text.
            get { return _resValue; }
            set { _resValue = value; }
        }

        [Column(Name = "guidLgEntityData")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        [Column(Name = "dplyLgEntityData")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }
    }
}
