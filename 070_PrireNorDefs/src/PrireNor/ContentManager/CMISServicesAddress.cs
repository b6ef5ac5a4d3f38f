/*
 * Holds the five CMIS service endpoint addresses of one repository, all fixed when the object is
 * built.
 */
namespace PrireNor.ContentManager
{
	/// <summary>
	/// Specifies the addresses for CMIS services repository
	/// </summary>
	public class CMISServicesAddress
	{
		/// <summary>
		/// These fields are assigned only in the constructor, so an instance never changes after
		/// construction.
		/// </summary>
		private string _ObjectServiceAddress;
		private string _RepositoryServiceAddress;
		private string _VersioningServiceAddress;
		private string _NavigationServiceAddress;
		private string _DiscoveryServiceAddress;


		/// <summary>
		/// Arguments are stored as given, with no null or format check, so each getter returns
		/// exactly what was passed in the matching position. Because all five are strings, swapping
		/// two arguments is not detected.
		/// </summary>
		public CMISServicesAddress(string ObjectServiceAddress, string RepositoryServiceAddress, string VersioningServiceAddress, string NavigationServiceAddress, string DiscoveryServiceAddress)
		{
			_ObjectServiceAddress = ObjectServiceAddress;
			_RepositoryServiceAddress = RepositoryServiceAddress;
			_VersioningServiceAddress = VersioningServiceAddress;
			_NavigationServiceAddress = NavigationServiceAddress;
			_DiscoveryServiceAddress = DiscoveryServiceAddress;
		}
		/// <summary>
		/// Gets the CMIS Object Service Address
		/// </summary>
		public string ObjectServiceAddress
		{
			get { return _ObjectServiceAddress; }
		}

		/// <summary>
		/// Gets the CMIS Repository Service Address
		/// </summary>
		public string RepositoryServiceAddress
		{
			get { return _RepositoryServiceAddress; }
		}

		/// <summary>
		/// Gets the CMIS Versioning Service Address
		/// </summary>
		public string VersioningServiceAddress
		{
			get { return _VersioningServiceAddress; }
		}

		/// <summary>
		/// Gets the CMIS Navigation Service Address
		/// </summary>
		public string NavigationServiceAddress
		{
			get { return _NavigationServiceAddress; }
		}

		/// <summary>
		/// Gets the CMIS Discovery Service Address
		/// </summary>
		public string DiscoveryServiceAddress
		{
			get { return _DiscoveryServiceAddress; }
		}

	}
}
