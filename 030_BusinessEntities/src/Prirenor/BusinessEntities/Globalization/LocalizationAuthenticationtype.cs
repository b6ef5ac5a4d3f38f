/*
 * Maps the AUTHENTICATIONTYPE lookup table for LINQ to SQL: an identity key plus a required name,
 * with no behaviour beyond storing the two values.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Globalization
{
	#region Localization/Authenticationtype

	[Table(Name = "AUTHENTICATIONTYPE")]
	public class LocalizationAuthenticationtype
	{
		#region Attributes

		private int _idAuthenticationType;
		private string _authenticationTypeName;

		#endregion Attributes

		#region Properties

		/// <summary>
		/// Generated by the database on insert; LINQ to SQL copies the new value back into this
		/// property after SubmitChanges.
		/// </summary>
		[Column(Name = "idAuthenticationType", IsPrimaryKey = true, IsDbGenerated = true)]
		public int IdAuthenticationType
        {
			get { return _idAuthenticationType; }
			set { _idAuthenticationType = value; }
		}

		[Column(Name = "authenticationTypeName", CanBeNull = false)]
		public string AuthenticationTypeName
        {
			get { return _authenticationTypeName; }
			set { _authenticationTypeName = value; }
		}

		#endregion Properties
	}

	#endregion Localization/Authenticationtype
}
