/*
 * Maps ORGPOSITION rows through LINQ to SQL attributes. A position refers to another position
 * through IdParentPosition and to an Organization through IdOrganization, which uses the same
 * idOrg column name as Organization's key. Both are plain values with no Association members, so
 * no related objects are loaded with a position.
 */
using System.Data.Linq.Mapping;
using System;

namespace Prirenor.BusinessEntities.Organization
{
    [Table(Name = "ORGPOSITION")]
    public class OrganizationPosition
    {
		#region Attributes

		private int _id;        
        private string _name;        
		/// <summary>
		/// Nullable, so a row may carry no parent position id.
		/// </summary>
		private int? _idParentPosition;
        private Guid _guid;
        private string _displayName;
        private string _description; 
		/// <summary>
		/// Nullable like the parent id, so a missing cost stays null instead of reading as 0.
		/// </summary>
		private double? _cost;
        private string _ancestorPath;
        private MetadataState _deploymentState;
        private int _idOrganization;

		#endregion

		#region Properties

		/// <summary>
		/// Database-generated key: LINQ to SQL reads it back after insert rather than sending the
		/// value set here.
		/// </summary>
		[Column(Name = "idPosition", IsPrimaryKey = true, IsDbGenerated = true)]
		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}

		[Column(Name = "posName")]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		[Column(Name = "idParentPosition")]
		public int? IdParentPosition
		{
			get { return _idParentPosition; }
			set { _idParentPosition = value; }
		}

        [Column(Name = "guidPosition")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        [Column(Name = "posDisplayName")]
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        [Column(Name = "posDescription")]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        [Column(Name = "costPosition")]
        public double? Cost
        {
            get { return _cost; }
            set { _cost = value; }
        }

        [Column(Name = "ancestorPath")]
        public string AncestorPath
        {
            get { return _ancestorPath; }
            set { _ancestorPath = value; }
        }

		/// <summary>
		/// Stores the MetadataState enum in the dplyPosition column; Workflow uses the same enum
		/// for its own deployment state.
		/// </summary>
		[Column(Name = "dplyPosition")]
		public MetadataState DeploymentState
		{
			get { return _deploymentState; }
			set { _deploymentState = value; }
		}

        [Column(Name = "idOrg")]
        public int IdOrganization
		{
            get { return _idOrganization; }
            set { _idOrganization = value; }
		}

		#endregion
    }
}
