/*
 * Maps AUTHENTICATIONSUBTYPE rows for LINQ to SQL, each a named subtype tied to an authentication
 * type through IdAuthenticationtype. The properties only hold their fields, and the attributes
 * carry the whole mapping.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Globalization
{
	#region Localization/Authenticationsubtype

	[Table(Name = "AUTHENTICATIONSUBTYPE")]
	public class LocalizationAuthenticationsubtype
	{
		#region Attributes

		private int _idAuthenticationSubType;
		private string _authenticationSubtypeName;
		private int _idAuthenticationtype;
		private Guid _guidAuthSubType;
		private int _dplyAuthSubType;

		#endregion Attributes

		#region Properties

		/// <summary>
		/// Marked database-generated, so any value set before an insert is not sent; LINQ to SQL
		/// reads the new key back into this property after SubmitChanges.
		/// </summary>
		[Column(Name = "idAuthenticationSubType", IsPrimaryKey = true, IsDbGenerated = true)]
		public int IdAuthenticationSubType
        {
			get { return _idAuthenticationSubType; }
			set { _idAuthenticationSubType = value; }
		}

		/// <summary>
		/// Declared a non-null column, so the name must be set before the row is inserted.
		/// </summary>
		[Column(Name = "authenticationSubtypeName", CanBeNull = false)]
		public string AuthenticationSubtypeName
        {
			get { return _authenticationSubtypeName; }
			set { _authenticationSubtypeName = value; }
		}

		[Column(Name = "idAuthenticationtype")]
		public int IdAuthenticationtype
        {
			get { return _idAuthenticationtype; }
			set { _idAuthenticationtype = value; }
		}

		[Column(Name = "guidAuthSubType")]
		public Guid GuidAuthSubType
        {
			get { return _guidAuthSubType; }
			set { _guidAuthSubType = value; }
		}

		[Column(Name = "dplyAuthSubType", CanBeNull = false)]
		public int DplyAuthSubType
        {
			get { return _dplyAuthSubType; }
			set { _dplyAuthSubType = value; }
		}

		#endregion Properties
	}

	#endregion Localization/Authenticationsubtype
}
