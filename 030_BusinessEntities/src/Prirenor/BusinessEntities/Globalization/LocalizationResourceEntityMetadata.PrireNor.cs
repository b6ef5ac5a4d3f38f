/*
 * Maps LGENTITYMETADATA, whose rows are keyed by a generated Id and point at an attribute through
 * IdAttrib. Each row collects its LocalizationResourceEntityData rows in the Data list, which is
 * exposed through an Association whose OtherKey names the child's metadata key. Every instance
 * starts with an empty list.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Globalization
{

    [Table(Name = "LGENTITYMETADATA")]
    public class LocalizationResourceEntityMetadata
    {
        private int _id;
        private int _idAttrib;
        private Guid _guid;
        private MetadataDeploymentState _deploymentState;
        /// <summary>
        /// Starts as an empty list, so Data can be enumerated or appended to on a new instance; the
        /// setter may replace it with another list or with null.
        /// </summary>
        private List<LocalizationResourceEntityData> data = new List<LocalizationResourceEntityData>();

        public LocalizationResourceEntityMetadata()
        {
        }

        [Column(Name = "idLgEntityMetadata", IsDbGenerated = true, IsPrimaryKey = true)]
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

        [Column(Name = "idAttrib")]
        public int IdAttrib
        {
            get
            {
                return _idAttrib;
            }
            set
            {
                _idAttrib = value;
            }
        }

        [Column(Name = "guidLgEntityMetadata")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        [Column(Name = "dplyLgEntityMetadata")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        /// <summary>
        /// Foreign Key - EntityData
        /// </summary>
        [Association(OtherKey = "idLgEntityMetadata")]
        public List<LocalizationResourceEntityData> Data
        {
            get
            {
                return data;
            }

            set
            {
                data = value;
            }
        }
    }
}
