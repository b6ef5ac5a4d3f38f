/*
 * LINQ to SQL-attributed classes for the persistence tests. Order links to Customer through
 * CustomerId, and Customer links to Country through CountryId; each association pairs that
 * property with the other class's Id.
 */
using System;
using System.Data.Linq.Mapping;

namespace Prirenor.Persistence.Tests
{
    /// <summary>
    /// Values start at 1, so default(OrderState), which is 0, matches no named state.
    /// </summary>
    public enum OrderState { Open = 1, Closed = 2 }

    /// <summary>Classes mapped the way the program's business entities are (LINQ to SQL attributes).</summary>
    [Table(Name = "tblx_Order")]
    public class Order
    {
        /// <summary>
        /// Primary key that the database generates on insert.
        /// </summary>
        [Column(Name = "idOrder", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column(Name = "GuidOrder")]
        public Guid GuidOrder { get; set; }

        [Column(Name = "ordNumber", DbType = "varchar(20)", CanBeNull = false)]
        public string Number { get; set; }

        [Column(Name = "ordAmount", CanBeNull = true)]
        public decimal Amount { get; set; }

        [Column(Name = "ordState")]
        public OrderState State { get; set; }

        [Column(Name = "ordShipped", CanBeNull = true)]
        public DateTime? Shipped { get; set; }

        [Column(Name = "ordDocument")]
        public byte[] Document { get; set; }

        [Column(Name = "idCustomer")]
        public int CustomerId { get; set; }

        /// <summary>
        /// Joins this Order's CustomerId to Customer.Id.
        /// </summary>
        [Association(ThisKey = "CustomerId", OtherKey = "Id")]
        public Customer Customer { get; set; }
    }

    [Table(Name = "tblx_Customer")]
    public class Customer
    {
        [Column(Name = "idCustomer", IsPrimaryKey = true)]
        public int Id { get; set; }

        [Column(Name = "custName")]
        public string Name { get; set; }

        [Column(Name = "idCountry")]
        public int CountryId { get; set; }

        /// <summary>
        /// Joins this Customer's CountryId to Country.Id.
        /// </summary>
        [Association(ThisKey = "CountryId", OtherKey = "Id")]
        public Country Country { get; set; }
    }

    [Table(Name = "tblx_Country")]
    public class Country
    {
        [Column(Name = "idCountry", IsPrimaryKey = true)]
        public int Id { get; set; }

        [Column(Name = "ctyName")]
        public string Name { get; set; }
    }

    /// <summary>A class with no declared primary key: its "Id" property serves as the key.</summary>
    [Table(Name = "tblx_Note")]
    public class Note
    {
        [Column(Name = "Id")]
        public int Id { get; set; }

        [Column(Name = "noteText")]
        public string Text { get; set; }
    }

    /// <summary>
    /// Has no Table or Column attributes at all.
    /// </summary>
    public class NotMapped
    {
        public int Id { get; set; }
    }
}
