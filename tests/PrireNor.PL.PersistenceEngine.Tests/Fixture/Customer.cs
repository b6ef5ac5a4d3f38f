// Test fixture: an abstract entity mapped as 002's generated entities are, and the implementation
// class the entity generator would emit for it (ctor taking the persistence manager).
using System;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.PersistenceEngine.Tests.Fixture
{
    [Table("tblCustomer", TableContentType.Data)]
    public abstract class Customer
    {
        [Column("idCustomer", IsPrimaryKey = true)]
        [TypeColumn("Id")]
        public abstract int Id { get; set; }

        [Column("guidCustomer")]
        [TypeColumn("Guid")]
        public abstract Guid Guid { get; set; }

        [Column("cusName", DbType = "varchar(40)")]
        [TypeColumn("Name")]
        public abstract string Name { get; set; }

        [Column("cusCity", DbType = "varchar(30)")]
        public abstract string City { get; set; }

        [Column("cusCredit", DbType = "money")]
        public abstract decimal Credit { get; set; }
    }

    public class CustomerImpl : Customer
    {
        public CustomerImpl(VisionPersistenceManager manager) { }

        public override int Id { get; set; }
        public override Guid Guid { get; set; }
        public override string Name { get; set; }
        public override string City { get; set; }
        public override decimal Credit { get; set; }
    }
}
