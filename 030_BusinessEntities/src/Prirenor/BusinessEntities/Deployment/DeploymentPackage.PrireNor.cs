/*
 * Maps a BADPLYPACKAGE row for LINQ to SQL together with its child DeploymentPackageData rows.
 * ContentItems is filled through the association whose foreign key is the child's
 * IdDeploymentPackage. ContentByType builds, on its first read, a lookup from each child's
 * ContentType to that child, and caches it in a field. Setting ContentItems later does not rebuild
 * the cached lookup.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Deployment
{
	[Table(Name = "BADPLYPACKAGE")]
	public class DeploymentPackage
	{

		#region Private members

		private int _id;
		private Guid _guid;
		private string _name;
		private DateTime _creationDate;
		private byte[] _basicContent;
		private MetadataDeploymentState _deploymentState;
		/// <summary>
		/// Starts null and stays null until the ContentItems setter runs.
		/// </summary>
		private List<DeploymentPackageData> _contentItems;
		/// <summary>
		/// Cache built by ContentByType; null means it has not been built yet.
		/// </summary>
		private Dictionary<DeployContentType, DeploymentPackageData> _contentByType;
        #endregion


		#region Getters and Setters
        [Column(Name = "idDeploymentPackage", IsDbGenerated = true, IsPrimaryKey=true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [Column(Name = "guidDeploymentPackage")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        [Column(Name = "dpkName", CanBeNull = false)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [Column(Name = "dpkCreationDate")]
        public DateTime CreationDate
        {
            get { return _creationDate; }
            set { _creationDate = value; }
        }

        [Column(Name = "dpkOptions")]
        public byte[] BasicContent
        {
            get { return _basicContent; }
            set { _basicContent = value; }
        }

        [Column(Name = "dplyDeploymentPackage")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        [Association(OtherKey = "IdDeploymentPackage")]
        public List<DeploymentPackageData> ContentItems
        {
            get { return _contentItems; }
            // Copies the given sequence into a new list, so later changes to the caller's list do
            // not reach this entity. Passing null throws ArgumentNullException from the List
            // constructor.
            set { _contentItems = new List<DeploymentPackageData>(value);}
        }

        public Dictionary<DeployContentType, DeploymentPackageData> ContentByType 
        {
            get 
            {
                // The lookup is built only once. A later assignment to ContentItems does not clear
                // it, so it keeps mapping the items that were present at the first read.
                if (_contentByType == null)
                {
                    _contentByType = new Dictionary<DeployContentType, DeploymentPackageData>();
                    // If ContentItems is still null here, the foreach throws
                    // NullReferenceException.
                    foreach (DeploymentPackageData data in ContentItems)
                    {
                        // Add throws ArgumentException when two items share a ContentType, so a
                        // package holds at most one item of each type. For example, two items of
                        // different types give a two-entry map, while a second item of the same
                        // type stops the build.
                        _contentByType.Add(data.ContentType, data);
                    }
                }
                return _contentByType;
            }
        }
        #endregion

	}
}
