/*
 * Maps a row of BADPLDEVBASELINEDATA holding the second byte payload of one DevelopmentBaseline.
 * Id is generated by the database, and IdDevelopmentBaseline holds the owner's Id. Owner maps,
 * from this side, the same link that Content maps from the baseline.
 */
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Deployment {
    [Table(Name = "BADPLDEVBASELINEDATA")]
    public class DevelopmentBaselineData
    {
        private int _id;

        private int _idDevelopmentBaseline;

        private byte[] _content;

        private DevelopmentBaseline _owner;

        public DevelopmentBaselineData()
        {
        }

        [Column(Name = "idDevBaselineData", IsDbGenerated = true, IsPrimaryKey = true)]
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

        /// <summary>
        /// A non-nullable int, so every data row names one baseline. It is the key that both Owner
        /// and DevelopmentBaseline.Content match on.
        /// </summary>
        [Column(Name = "idDevBaseline")]
        public int IdDevelopmentBaseline
        {
            get
            {
                return this._idDevelopmentBaseline;
            }
            set
            {
                this._idDevelopmentBaseline = value;
            }
        }

        [Column(Name = "dbContent")]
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

        [Association(ThisKey = "IdDevelopmentBaseline", OtherKey = "Id")]
        public DevelopmentBaseline Owner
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
