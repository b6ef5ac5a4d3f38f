/*
 * Maps one row of LGLANGUAGE, a language and country pairing that localized values refer to by its
 * Id, as LocalizationResourceData does through IdLocalizationLanguage. The culture name, language,
 * country and display name are declared non-nullable, so each must be set before insert. A boolean
 * State, a Guid and a deployment state complete the row, and the key is generated by the database.
 */
using System;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Globalization
{
    /// <summary>
    /// Clase que mapea la tabla LGLANGUAGE
    /// </summary>
    [Table(Name = "LGLANGUAGE")]
    public class LocalizationLanguage
    {
        /// <summary>
        /// Filled by the database on insert because idLgLanguage is IsDbGenerated; other tables
        /// store this value to point at the language.
        /// </summary>
        private int _id;
        private string _cultureName;
        private string _language;
        private string _country;
        private bool _state;
        private string _cultureDisplayName;
        private Guid _guid;
        private MetadataDeploymentState _deploymentState;

        /// <summary>
        /// Identificador interno
        /// </summary>
        [Column(Name = "idLgLanguage", IsDbGenerated = true, IsPrimaryKey = true)]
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
        /// Se construye según el estándar RFC 1766=[languageCode2]-[country/regionCode2]
        /// </summary>
        [Column(Name = "cultureName", CanBeNull = false)]
        public string CultureName
        {
            get
            {
                return _cultureName;
            }

            set
            {
                _cultureName = value;
            }
        }

        /// <summary>
        /// Language and Country are the parts the CultureName format above combines, but each
        /// setter only stores its own value, so nothing here rebuilds CultureName when they change
        /// and the caller must keep all three in step.
        /// </summary>
        [Column(Name = "language", CanBeNull = false)]
        public string Language
        {
            get
            {
                return _language;
            }

            set
            {
                _language = value;
            }
        }

        [Column(Name = "country", CanBeNull = false)]
        public string Country
        {
            get
            {
                return _country;
            }

            set
            {
                _country = value;
            }
        }

        /// <summary>
        /// A plain bool column that is false on a new instance until set.
        /// </summary>
        [Column(Name = "state")]
        public bool State
        {
            get
            {
                return _state;
            }

            set
            {
                _state = value;
            }
        }

        /// <summary>
        /// Required like CultureName; a language row cannot be inserted without a display text.
        /// </summary>
        [Column(Name = "cultureDisplayName", CanBeNull = false)]
        public string CultureDisplayName
        {
            get
            {
                return _cultureDisplayName;
            }

            set
            {
                _cultureDisplayName = value;
            }
        }

        [Column(Name = "guidLGLanguage")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        [Column(Name = "dplyLGLanguage")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }
    }
}
