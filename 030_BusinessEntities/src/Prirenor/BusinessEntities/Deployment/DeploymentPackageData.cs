using System;
using System.Data.Linq.Mapping;
using Prirenor.Persistence;

namespace Prirenor.BusinessEntities.Deployment
{
	/// <summary>
	/// This BusinessEntity is used to define de DeploymentPackageData career
	/// </summary>
	[Table(Name = "BADPLYPACKAGEDATA")]	
	public class DeploymentPackageData
	{
		//Id of the deployment package data
		private int _id;
		//Id of the deployment package 
		private int _idDeploymentPackage;
		//Content of the metadata deployment
		private byte[] _content;
		//Type of the deployment package
		private DeployContentType _contentType;
		//Deployment package data
		private DeploymentPackage _owner;

		/// <summary>
		/// Default Constructor
		/// </summary>
		public DeploymentPackageData()
		{
		}

		/// <summary>
		/// Primaty Key Id
		/// </summary>
		[Column(Name = "idDeploymentPackageData", IsDbGenerated = true, IsPrimaryKey = true)]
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
		/// Id of the deployment package
		/// </summary>
		[Column(Name = "idDeploymentPackage")]
		public int IdDeploymentPackage
		{
			// This key links the item to its package and is the ThisKey of the Owner association.
			// It must equal the package's Id.
			get
			{
				return _idDeploymentPackage;
			}
			set
			{
				_idDeploymentPackage = value;
			}
		}

		/// <summary>
		/// Deployment package content
		/// </summary>
		[Column(Name = "dpkContent")]		
		public byte[] Content
		{
			get
			{
				return _content;
			}
			set
			{
				_content = value;
			}
		}

		/// <summary>
		/// Specifies de deployment package type
		/// </summary>
		[Column(Name = "contentType")]
		public DeployContentType ContentType
		{
			get
			{
				// The type is stored as the enum's underlying number. It is also the key
				// DeploymentPackage.ContentByType uses, so it must be unique within a package.
				return _contentType;
			}
			set
			{
				_contentType = value;
			}
		}

		/// <summary>
		/// Returns the owner of the this deployment package data
		/// </summary>
		[Association(ThisKey = "IdDeploymentPackage", OtherKey = "Id")]
		public DeploymentPackage Owner
		{
			get
			{
				return _owner;
			}
			set
			{
				_owner = value;
			}
		}


	}
}
