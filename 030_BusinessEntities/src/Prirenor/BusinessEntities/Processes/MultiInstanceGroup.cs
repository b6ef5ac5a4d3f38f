/*
 * Maps one row of the BAMULTIINSTANCEGROUP table. The row holds the id of a multi-instance
 * property, a GroupOrder number, an XPath string mapped as not null, and a guid and deployment
 * value. Each property simply reads or writes its field.
 */
using System;
using System.Data.Linq.Mapping;
using Prirenor.BusinessEntities.Entities;

namespace Prirenor.BusinessEntities.Processes
{
    [Table(Name ="BAMULTIINSTANCEGROUP")]
    public class MultiInstanceGroup
    {
        #region Variables

        private int _id;
        private int _idMultiInstanceProperty;
        private int _groupOrder;
        private string _xpath;
        private Guid _guidMultiInstanceGroup;
        private int _dplyMultiInstanceGroup;

        #endregion

        #region Properties

        [Column(Name = "idMultiInstanceGroup", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// The related property is referenced only by id. There is no association, so that row is
        /// never loaded through this class.
        /// </summary>
        [Column(Name = "idMultiInstanceProperty")]
        public int IdMultiInstanceProperty
        {
            get { return _idMultiInstanceProperty; }
            set { _idMultiInstanceProperty = value; }
        }

        /// <summary>
        /// GroupOrder is a plain int, and no uniqueness or sequence is enforced here, so ordering
        /// groups is left to the query or the caller.
        /// </summary>
        [Column(Name = "GroupOrder")]
        public int GroupOrder
        {
            get { return _groupOrder; }
            set { _groupOrder = value; }
        }

        [Column(Name = "xpath", CanBeNull = false)]
        public string Xpath
        {
            get { return _xpath; }
            set { _xpath = value; }
        }

        /// <summary>
        /// No initializer here, so a new group keeps the Guid default until one is set.
        /// </summary>
        [Column(Name = "guidMultiInstanceGroup")]
        public Guid Guid
        {
            get { return _guidMultiInstanceGroup; }
            set { _guidMultiInstanceGroup = value; }
        }

        [Column(Name = "dplyMultiInstanceGroup")]
        public int DplyMultiInstanceGroup
        {
            get { return _dplyMultiInstanceGroup; }
            set { _dplyMultiInstanceGroup = value; }
        }

        #endregion
    }
}
