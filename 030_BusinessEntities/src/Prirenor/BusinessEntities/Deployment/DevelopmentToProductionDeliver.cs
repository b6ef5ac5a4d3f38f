/*
 * Maps a row of BADPLDEVTOPRODDELIVER with the same shape as DevelopmentBaseline: a generated Id,
 * a Guid, a name, a date, a deployment state and a byte payload. A second payload sits in a
 * DevelopmentToProductionDeliverData row reached through Content. It adds IdDeploymentPackage, a
 * plain int column with no mapped association, so any join to it is written by the caller. Because
 * Id is generated on insert, the data row's IdDevelopmentToProductionDeliver can be filled only
 * once that Id exists.
 */
using System;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Deployment {
    [Table(Name = "BADPLDEVTOPRODDELIVER")]
    public class DevelopmentToProductionDeliver
    {
        private int _id;

        /// <summary>
        /// Starts as Guid.Empty; no code in this class assigns a new value.
        /// </summary>
        private System.Guid _guid;

        private int _idDeploymentPackage;

        private string _name;

        /// <summary>
        /// Named CreationDate but mapped to dpdDeliverDate. With no initializer, it holds
        /// DateTime.MinValue until set.
        /// </summary>
        private System.DateTime _creationDate;

        private byte[] _basicContent;

        private MetadataDeploymentState _deploymentState;

        private DevelopmentToProductionDeliverData _content;

        public DevelopmentToProductionDeliver()
        {
        }

        [Column(Name = "idDevToProdDeliver", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        [Column(Name = "guidDevToProdDeliver")]
        public System.Guid Guid
        {
            get
            {
                return this._guid;
            }
            set
            {
                this._guid = value;
            }
        }

        [Column(Name = "idDeploymentPackage")]
        public int IdDeploymentPackage
        {
            get
            {
                return this._idDeploymentPackage;
            }
            set
            {
                this._idDeploymentPackage = value;
            }
        }

        [Column(Name = "dpdName", CanBeNull = false)]
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        [Column(Name = "dpdDeliverDate")]
        public System.DateTime CreationDate
        {
            get
            {
                return this._creationDate;
            }
            set
            {
                this._creationDate = value;
            }
        }

        [Column(Name = "dpdBasicData")]
        public byte[] BasicContent
        {
            get
            {
                return this._basicContent;
            }
            set
            {
                this._basicContent = value;
            }
        }

        [Column(Name = "dplyDevToProdDeliver")]
        public MetadataDeploymentState DeploymentState
        {
            get
            {
                return this._deploymentState;
            }
            set
            {
                this._deploymentState = value;
            }
        }

        /// <summary>
        /// Matches this Id to DevelopmentToProductionDeliverData.IdDevelopmentToProductionDeliver.
        /// The data class's Owner maps the same pair in reverse.
        /// </summary>
        [Association(ThisKey = "Id", OtherKey = "IdDevelopmentToProductionDeliver")]
        public DevelopmentToProductionDeliverData Content
        {
            get
            {
                return this._content;
            }
            set
            {
                this._content = value;
            }
        }
    }
}
