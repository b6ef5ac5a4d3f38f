/*
 * Maps LGRESOURCE, the named resource whose per-language values are LGRESOURCEDATA rows that point
 * back to it through IdLocalizationResource. A row holds only the generated Id, the required name,
 * a Guid and a deployment state.
 */
using System;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Globalization
{
    /// <summary>
    /// Clase que mapea la tabla LGRESOURCE
    /// </summary>
    [Table(Name = "LGRESOURCE")]
    public class LocalizationResource
    {
        private int _id;
        private string _resourceName;
        private Guid _guid;
        private MetadataDeploymentState _deploymentState;

        /// <summary>
        /// Id de la tabla
        /// </summary>
        [Column(Name = "idLgResource", IsDbGenerated = true, IsPrimaryKey = true)]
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
        /// Declared CanBeNull = false, so a resource needs a name before it is inserted.
        /// </summary>
        [Column(Name = "lgResourceName", CanBeNull = false)]
        public string ResourceName
        {
            get { return _resourceName; }
            set { _resourceName = value; }
        }

        [Column(Name = "guidLgResource")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        [Column(Name = "dplyLgResource")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }
    }
}
