/*
 * Maps an application record to the VWBA_APPLICATION table with LINQ to SQL Column attributes and
 * links it to its Category rows through an Association. All properties read or write their fields
 * with no checks. The only value set at construction is a fresh Guid, while Categories stays null
 * until the loader or a caller assigns it.
 */
using System;
using System.Data.Linq.Mapping;
using System.Collections.Generic;

namespace Prirenor.BusinessEntities.Processes
{
    [Table(Name = "VWBA_APPLICATION")]
    public class Application
    {
        #region Variables

        private int _id;
        private string _name;
        private string _displayName;
        private DateTime _creationDate;
        private int _idOrganization;
        private AllocationPrinciple _allocationPrinciple;
        private Guid? _guidCustomizedResult;
        /// <summary>
        /// Each new Application gets a fresh random guid here. When the object is loaded from the
        /// table, the stored column value replaces it through the setter.
        /// </summary>
        private Guid _guid = System.Guid.NewGuid();
        private string _description;
        private System.Drawing.Bitmap _icon;
        private MetadataState _deploymentState;

        /// <summary>
        /// Unlike the guid, this list has no initializer and its getter creates nothing, so reading
        /// Categories on a new instance yields null.
        /// </summary>
        private List<Category> _categories;
        private int _idEntityPV;
        #endregion

        #region Properties

        /// <summary>
        /// The database assigns this id on insert (IsDbGenerated), so LINQ to SQL leaves it out of
        /// the INSERT and writes the new value back after submit.
        /// </summary>
        [Column(Name = "idApplication", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// CanBeNull = false tells the mapping that appName is a NOT NULL column; the setter itself
        /// still accepts null.
        /// </summary>
        [Column(Name = "appName", CanBeNull = false)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [Column(Name = "appDisplayName")]
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        [Column(Name = "appCreationDate")]
        public DateTime CreationDate
        {
            get { return _creationDate; }
            set { _creationDate = value; }
        }

        [Column(Name = "idOrg")]
        public int IdOrganization
        {
            get { return _idOrganization; }
            set { _idOrganization = value; }
        }

        [Column(Name = "idAllocPrinciple")]
        public AllocationPrinciple AllocationPrinciple
        {
            get { return _allocationPrinciple; }
            set { _allocationPrinciple = value; }
        }

        [Column(Name = "guidApplication")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        [Column(Name = "guidCustomizedResult")]
        public Guid? GuidCustomizedResult
        {
            get { return _guidCustomizedResult; }
            set { _guidCustomizedResult = value; }
        }

        [Column(Name = "appDescription")]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        [Column(Name = "appIcon")]
        public System.Drawing.Bitmap Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        [Column(Name = "dplyApplication")]
        public MetadataState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        /// <summary>
        /// OtherKey names Category.IdApplication and no ThisKey is given, so each Category whose
        /// IdApplication equals this class's primary key Id belongs in this list.
        /// </summary>
        [Association(OtherKey = "IdApplication")]
        public List<Category> Categories
        {
            get { return _categories; }
            set { _categories = value; }
        }

        [Column(Name = "idEntityPV")]
        public int IdEntityPV
        {
            get { return _idEntityPV; }
            set { _idEntityPV = value; }
        }


        #endregion
    }
}
