/*
 * Maps LGMDDATA, which stores one translated value for a metadata record in one language.
 * IdLgMetadata points to LGMETADATA and IdLgLanguage to LGLANGUAGE, while IdSurrogateKey holds a
 * further integer key. For example, one metadata record translated into two languages gives two
 * rows with the same IdLgMetadata and different IdLgLanguage values. Only ResValue is declared
 * non-nullable, and because no Association is declared here, callers join these ids themselves.
 */
using System;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Globalization
{
    /// <summary>
    /// Mapping Table LGMDDATA
    /// </summary>
    [Table(Name = "LGMDDATA")]
    public class LocalizationResourceMDData
    {
        /// <summary>
        /// Identity
        /// </summary>
        private int _id;
        /// <summary>
        /// Id (LocalizationResourceMetadata)
        /// </summary>
        private int _idLgMetadata;
        /// <summary>
        /// Id (LocalizationLanguage)
        /// </summary>
        private int _idLgLanguage;
        /// <summary>
        /// Id Surrogate Key
        /// </summary>
        private int _idSurrogateKey;
        /// <summary>
        /// Value
        /// </summary>
        private string _resValue;
        private Guid _guid;
        private MetadataDeploymentState _deploymentState;

        /// <summary>
        /// The empty constructor leaves every field at its default, so all three link ids are 0 and
        /// ResValue is null until they are set.
        /// </summary>
        public LocalizationResourceMDData()
        {
        }

        /// <summary>
        /// Id
        /// </summary>
        [Column(Name = "idLgMdData", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Id (LocalizationResourceMetadata)
        /// </summary>
        [Column(Name = "idLgMetadata")]
        public int IdLgMetadata
        {
            get { return _idLgMetadata; }
            set { _idLgMetadata = value; }
        }

        /// <summary>
        /// Id (LocalizationLanguage)
        /// </summary>
        [Column(Name = "idLgLanguage")]
        public int IdLgLanguage
        {
            get { return _idLgLanguage; }
            set { _idLgLanguage = value; }
        }

        /// <summary>
        /// Id Surrogate Key
        /// </summary> 
        [Column(Name = "idSurrogateKey")]
        public int IdSurrogateKey
        {
            get { return _idSurrogateKey; }
            set { _idSurrogateKey = value; }
        }

        /// <summary>
        /// Value
        /// </summary>
        [Column(Name = "resValue", CanBeNull = false)]
        public string ResValue
        {
            get { return _resValue; }
            set { _resValue = value; }
        }

        [Column(Name = "guidLgMdData")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Stored in dplyLgMdData, following the dply-prefixed naming the other localization tables
        /// use.
        /// </summary>
        [Column(Name = "dplyLgMdData")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }
    }
}
