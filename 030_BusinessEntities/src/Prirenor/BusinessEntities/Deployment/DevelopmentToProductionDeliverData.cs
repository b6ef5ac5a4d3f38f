/*
 * Maps a row of BADPLDEVTOPRODDELIVERDATA holding the second byte payload of one
 * DevelopmentToProductionDeliver. Its own Id is generated by the database, and
 * IdDevelopmentToProductionDeliver stores the owner's Id in the column idDevToProdDeliver. Owner
 * follows that value back to the owner's Id.
 */
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Deployment {
    [Table(Name = "BADPLDEVTOPRODDELIVERDATA")]
    public class DevelopmentToProductionDeliverData
    {
        private int _id;

        private int _idDevelopmentToProductionDeliver;

        private byte[] _content;

        private DevelopmentToProductionDeliver _owner;

        public DevelopmentToProductionDeliverData()
        {
        }

        [Column(Name = "idDevToProdDeliverData", IsDbGenerated = true, IsPrimaryKey = true)]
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

        [Column(Name = "idDevToProdDeliver")]
        public int IdDevelopmentToProductionDeliver
        {
            get
            {
                return this._idDevelopmentToProductionDeliver;
            }
            set
            {
                this._idDevelopmentToProductionDeliver = value;
            }
        }

        /// <summary>
        /// Stored in dpdContent, apart from the owner's dpdBasicData, so the two byte arrays live
        /// in different tables and are read through different entities.
        /// </summary>
        [Column(Name = "dpdContent")]
        public byte[] Content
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

        [Association(ThisKey = "IdDevelopmentToProductionDeliver", OtherKey = "Id")]
        public DevelopmentToProductionDeliver Owner
        {
            get
            {
                return this._owner;
            }
            set
            {
                this._owner = value;
            }
        }
    }
}
