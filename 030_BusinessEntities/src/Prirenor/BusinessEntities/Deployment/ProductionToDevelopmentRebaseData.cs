/*
 * Maps a BADPLPRODTODEVREBASEDATA row that holds the binary content of one
 * ProductionToDevelopmentRebase, keyed to it by idProdToDevRebase.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Deployment
{
	[Table(Name = "BADPLPRODTODEVREBASEDATA")]
	public class ProductionToDevelopmentRebaseData
	{
		#region Private members
		private int _id;
		private int _idProductionToDevelopmentRebase;
		private byte[] _content;
        private ProductionToDevelopmentRebaseData _owner;
        #endregion
		#region Getters and Setters
        [Column(Name = "idProdToDevRebaseData", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Foreign key to ProductionToDevelopmentRebase.Id; the parent's Content association
        /// matches its own Id against this value.
        /// </summary>
        [Column(Name = "idProdToDevRebase")]
        public int IdProductionToDevelopmentRebase
        {
            get { return _idProductionToDevelopmentRebase; }
            set { _idProductionToDevelopmentRebase = value; }
        }

        [Column(Name = "pdrContent")]
        public byte[] Content
        {
            get { return _content; }
            set { _content = value; }
        }

        [Association(ThisKey = "IdProductionToDevelopmentRebase", OtherKey = "Id")]
        public ProductionToDevelopmentRebaseData Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }
        #endregion
	}
}
