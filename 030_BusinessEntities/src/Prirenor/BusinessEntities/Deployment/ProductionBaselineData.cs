/*
 * Maps a BADPLPRODBASELINEDATA row that carries the binary content of one ProductionBaseline,
 * linked to it by the idProdBaseline column.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Deployment
{
	[Table(Name = "BADPLPRODBASELINEDATA")]
	public class ProductionBaselineData
	{
		#region Private members
		private int _id;
		private int _idProductionBaseline;
		private byte[] _content;
		private ProductionBaseline _owner;
        #endregion

		#region Getters and Setters
        [Column(Name = "idProdBaselineData", IsDbGenerated = true,IsPrimaryKey=true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Foreign key to ProductionBaseline.Id. Owner resolves through this value, and the
        /// parent's Content association matches on it.
        /// </summary>
        [Column(Name = "idProdBaseline")]
        public int IdProductionBaseline
        {
            get { return _idProductionBaseline; }
            set { _idProductionBaseline = value; }
        }

        [Column(Name = "pbContent")]
        public byte[] Content
        {
            get { return _content; }
            set { _content = value; }
        }

        /// <summary>
        /// Reverse of ProductionBaseline.Content: ThisKey is the foreign key above and OtherKey is
        /// the parent's primary key.
        /// </summary>
        [Association(ThisKey = "IdProductionBaseline", OtherKey = "Id")]
        public ProductionBaseline Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }
        #endregion

	}
}
