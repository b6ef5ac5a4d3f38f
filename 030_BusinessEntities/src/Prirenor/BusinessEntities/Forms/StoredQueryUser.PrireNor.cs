using System.Data.Linq;
using System.Data.Linq.Mapping;
using StoredQuery = Prirenor.BusinessEntities.Forms.StoredQuery;

namespace PrireNor.BusinessEntities.Forms
{
    /// <summary>
    /// Class to store stored queries users
    /// </summary>
    [Table(Name = "STOREDQUERYUSER")]
    public class StoredQueryUser
    {
        /// <summary>
        /// Id
        /// </summary>
        [Column(Name = "idStoredQueryUser", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        /// <summary>
        /// Id stored query
        /// </summary>
        [Column(Name = "idStoredQuery", CanBeNull = false)]
        public int IdStoredQuery { get; set; }

        /// <summary>
        /// Id user
        /// </summary>
        [Column(Name = "idUser", CanBeNull = false)]
        public int IdUser { get; set; }
        
        /// <summary>
        /// Foreign key - StoredQuery
        /// </summary>
        [Association(ThisKey = "IdStoredQuery", OtherKey = "Id")]
        public StoredQuery StoredQuery
        { get; set; }
    }
}
