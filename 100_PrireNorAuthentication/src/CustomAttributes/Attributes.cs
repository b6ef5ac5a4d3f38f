using System;
using Prirenor.Metadata;
using Prirenor.MD.BusinessEntities.Security;


namespace PrireNor.Authentication.CustomAttributes
{
	/// <summary>
	/// This Attribute checks if a user is authenticated
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
	public sealed class AllowUserAuthenticatedAttribute : Attribute
	{
		/// <summary>
		/// Marker attribute with no data. Inherited by subclasses and overriding methods, and
		/// allowed only once per target.
		/// </summary>
		public AllowUserAuthenticatedAttribute()
		{
		}
	}

	/// <summary>
	/// This Attribute checks if a user has permission or it is the administrator
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
	public sealed class AuthorizationObject : Attribute
	{
		/// <summary>
		/// Several instances may be stacked on one method, one for each object and permission pair.
		/// </summary>
		public AuthorizationObjectType ObjectType { get; private set; }

		public AuthorizationPermissionType PermissionType { get; private set; }

		public AuthorizationObject(AuthorizationObjectType objectType, AuthorizationPermissionType permissionType)
		{
			ObjectType = objectType;
			PermissionType = permissionType;
		}
	}

	/// <summary>
	/// This Attribute holds the authorization pages that apply to a method
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
	public sealed class AuthorizedPagesAttribute : Attribute
	{
		/// <summary>
		/// Holds the caller's array as given. GetAuthorizationPages returns that same array, so
		/// changes made through it affect this attribute.
		/// </summary>
		AuthorizationPages[] _pages;

		public AuthorizedPagesAttribute(params AuthorizationPages[] pages)
		{
			_pages = pages;
		}

		public AuthorizationPages[] GetAuthorizationPages()
		{
			return _pages;
		}

	}
}
