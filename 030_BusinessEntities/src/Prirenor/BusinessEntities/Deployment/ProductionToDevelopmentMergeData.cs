/*
 * Maps a BADPLPRODTODEVMERGEDATA row that holds the binary content of one
 * ProductionToDevelopmentMerge, joined to it through the idProdToDevMerge column.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Deployment
{
	[Table(Name = "BADPLPRODTODEVMERGEDATA")]
	public class ProductionToDevelopmentMergeData
	{
		#region Private members
		private int _id;
		private int _idProductionToDevelopmentMerge;
		private byte[] _content;
        private ProductionToDevelopmentMerge _owner;
        #endregion

		#region Getters and Setters
        [Column(Name = "idProdToDevMergeData", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Foreign key to ProductionToDevelopmentMerge.Id. Both the parent's Content association
        /// and this row's Owner match on it.
        /// </summary>
        [Column(Name = "idProdToDevMerge")]
        public int IdProductionToDevelopmentMerge
        {
            get { return _idProductionToDevelopmentMerge; }
            set { _idProductionToDevelopmentMerge = value; }
        }

        [Column(Name = "pdmContent")]
        public byte[] Content
        {
            get { return _content; }
            set { _content = value; }
        }

        /// <summary>
        /// ThisKey is the foreign key above and OtherKey is the merge's primary key, which makes
        /// this the reverse of ProductionToDevelopmentMerge.Content.
        /// </summary>
        [Association(ThisKey = "IdProductionToDevelopmentMerge", OtherKey = "Id")]
        public ProductionToDevelopmentMerge Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }
        #endregion

		
	}
}
