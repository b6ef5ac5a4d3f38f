/*
 * Maps LGRESOURCEDATA, which holds the text of one LGRESOURCE entry in one LGLANGUAGE, so a
 * resource translated into three languages has three rows that share IdLocalizationResource. The
 * two integer key properties carry the links. The LocalizationLanguage and LocalizationResource
 * association properties expose the matching rows as objects, pairing each key through ThisKey
 * with the other table's Id through OtherKey.
 */
using System;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Globalization
{
    /// <summary>
    /// Table map (LGRESOURCEDATA)
    /// </summary>
    [Table(Name = "LGRESOURCEDATA")]
    public class LocalizationResourceData
    {
        /// <summary>
        /// Identity
        /// </summary>
        private int _id;
        /// <summary>
        /// Foreign key (LGLANGUAGE)
        /// </summary>
        private int _idLanguage;
        /// <summary>
        /// Foreign key (LGRESOURCE)
        /// </summary>
        private int _idResource;
        /// <summary>
        /// Resource Value
        /// </summary>
        private string _resourceValue;
        private Guid _guid;
        private MetadataDeploymentState _deploymentState;
        private LocalizationLanguage _localizationLanguage;
        private LocalizationResource _localizationResource;

        [Column(Name = "idLgResourceData", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Stored in idLgLanguage, the same column name LocalizationLanguage uses for its key; for
        /// example a value of 3 here selects the LGLANGUAGE row whose Id is 3.
        /// </summary>
        [Column(Name = "idLgLanguage")]
        public int IdLocalizationLanguage
        {
            get { return _idLanguage; }
            set { _idLanguage = value; }
        }

        [Column(Name = "idLgResource")]
        public int IdLocalizationResource
        {
            get { return _idResource; }
            set { _idResource = value; }
        }

        /// <summary>
        /// Declared CanBeNull = false, so each language and resource pair needs a value before it
        /// is inserted.
        /// </summary>
        [Column(Name = "resValue", CanBeNull = false)]
        public string ResourceValue
        {
            get { return _resourceValue; }
            set { _resourceValue = value; }
        }

        [Column(Name = "guidLgResourceData")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        [Column(Name = "dplyLgResourceData")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        /// <summary>
        /// Foreign key
        /// </summary>
        [Association(ThisKey = "IdLocalizationLanguage", OtherKey = "Id")]
        public LocalizationLanguage LocalizationLanguage
        {
            get
            {
                return _localizationLanguage;
            }

            // The setter only stores the object reference and does not touch
            // IdLocalizationLanguage, so a caller that switches languages must set the id and the
            // object together.
            set
            {
                _localizationLanguage = value;
            }
        }

        /// <summary>
        /// Foreign key
        /// </summary>
        [Association(ThisKey = "IdLocalizationResource", OtherKey = "Id")]
        public LocalizationResource LocalizationResource
        {
            get
            {
                return _localizationResource;
            }

            // As with the language, this setter leaves IdLocalizationResource unchanged, so the id
            // and the object must be kept in step by the caller.
            set
            {
                _localizationResource = value;
            }
        }

    }
}
