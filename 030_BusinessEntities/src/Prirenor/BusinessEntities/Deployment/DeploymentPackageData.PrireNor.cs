using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Deployment
{

	/// <summary>
	/// Stored through the contentType column, so these numeric values must not be renumbered.
	/// </summary>
	// Older form of DeployContentType; DeploymentEnums.cs declares it in this namespace too, and that form is built.
	//[Serializable]
    //public enum DeployContentType {NONE=0, SYSTEM=1, PORTAL=2, WORKFLOW=3, CUSTOMCODE=4, UITEMPLATES=5};

	/// <summary>
	/// One content part of a DeploymentPackage. ContentType keys it in the package's ContentByType
	/// index.
	/// </summary>
	[Table(Name = "BADPLYPACKAGEDATA")]
	public class DeploymentPackageData
	{
		
		#region Private members
		private int _id;
		private int _idDeploymentPackage;
		private byte[] _content;
		private DeployContentType _contentType;
		private DeploymentPackage _owner;
		#endregion

		#region Getters and Setters
        [Column(Name = "idDeploymentPackageData", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Must equal the owning DeploymentPackage.Id for ContentItems and Owner to resolve.
        /// </summary>
        [Column(Name = "idDeploymentPackage")]
        public int IdDeploymentPackage
        {
            get { return _idDeploymentPackage; }
            set { _idDeploymentPackage = value; }
        }

        [Column(Name = "dpkContent")]
        public byte[] Content
        {
            get { return _content; }
            set { _content = value; }
        }

        /// <summary>
        /// Must be unique within one package, or building ContentByType throws.
        /// </summary>
        [Column(Name = "contentType")]
        public DeployContentType ContentType
        {
            get { return _contentType; }
            set { _contentType = value; }
        }

        [Association(ThisKey = "IdDeploymentPackage", OtherKey = "Id")]
        public DeploymentPackage Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }
        #endregion


	}
}
