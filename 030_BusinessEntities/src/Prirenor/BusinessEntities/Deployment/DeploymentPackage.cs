using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using Prirenor.Persistence;

namespace Prirenor.BusinessEntities.Deployment
{
	/// <summary>
	/// This Business Entity is used to define de DeploymentPackage career
	/// </summary>
	[Table(Name = "BADPLYPACKAGE")]
	public class DeploymentPackage
	{
		//Id of the Deployment Package
		private int _id;
		//Guid of the deployment package
		private Guid _guid;
		//Nam of the deployment package
		private string _name;
		//Creation date of the deployment package
		private DateTime _creationDate;
		//XML options
		private byte[] _basicContent;
		//DeploymentState of the deployment package
		private MetadataState _deploymentState;
		//List of package data
		private List<DeploymentPackageData> _contentItems;
		//Dictionary of package data
		private Dictionary<DeployContentType, DeploymentPackageData> _contentByType;

		/// <summary>
		/// Default Constructor
		/// </summary>
		public DeploymentPackage()
		{
		}

		/// <summary>
		/// Primaty Key Id
		/// </summary>
		[Column(Name = "idDeploymentPackage", IsDbGenerated = true, IsPrimaryKey = true)]
		public int Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		/// <summary>
		/// Guid property
		/// </summary>
		[Column(Name = "guidDeploymentPackage")]
		public Guid Guid
		{
			get
			{
				return _guid;
			}
			set
			{
				_guid = value;
			}
		}

		/// <summary>
		/// Name property
		/// </summary>
		[Column(Name = "dpkName", CanBeNull = false)]
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		/// <summary>
		/// Creationo date of the deployment package
		/// </summary>
		[Column(Name = "dpkCreationDate")]
		public DateTime CreationDate
		{
			get
			{
				return _creationDate;
			}
			set
			{
				_creationDate = value;
			}
		}

		/// <summary>
		/// XML options
		/// </summary>
		[Column(Name = "dpkOptions")]
		public byte[] BasicContent
		{
			get
			{
				return _basicContent;
			}
			set
			{
				_basicContent = value;
			}
		}		

		/// <summary>
		/// Deployment state property
		/// </summary>
		[Column(Name = "dplyDeploymentPackage")]
		public MetadataState DeploymentState
		{
			get
			{
				return _deploymentState;
			}
			set
			{
				_deploymentState = value;
			}
		}

		/// <summary>
		/// List of content items on metadata deployment
		/// </summary>
		[Association(OtherKey="IdDeploymentPackage")]
		public List<DeploymentPackageData> ContentItems
		{
			// This may return null when no items have been loaded or assigned.
			get
			{
				return _contentItems;
			}
			set
			{
				// The setter copies the incoming list, so later changes to the caller's list are
				// not seen here. A null value throws ArgumentNullException.
				_contentItems = new List<DeploymentPackageData>(value);
			}
		}

		/// <summary>
		/// Dictionary of the content items in the metadata deployment
		/// </summary>
		public Dictionary<DeployContentType, DeploymentPackageData> ContentByType
		{
			get
			{
				// The dictionary is built once on first read and then cached. Replacing
				// ContentItems later does not rebuild it, so the two can diverge.
				if (_contentByType == null)
				{
					_contentByType = new Dictionary<DeployContentType, DeploymentPackageData>();
					// This throws NullReferenceException if ContentItems was never set.
					foreach (DeploymentPackageData dpd in this.ContentItems)
					{
						// Add throws ArgumentException when two items share a ContentType, so a
						// package may hold at most one item of each type.
						_contentByType.Add(dpd.ContentType, dpd);
					}
				}
				return _contentByType;
			}
		}
	}
}
