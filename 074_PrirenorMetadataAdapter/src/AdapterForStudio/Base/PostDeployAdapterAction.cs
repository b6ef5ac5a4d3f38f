/*
 * Adapter action for post-deployment catalog objects: it carries a deployment Catalog object and
 * records its object type in a RelationalObjectForAdapter. Equality is defined by RelationalType
 * and ProviderType rather than by the carried object.
 */
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.AdapterForStudio.Entity;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.MD.Deployment;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base
{
	internal class PostDeployAdapterAction : AdapterAction
	{
		/// <summary>
		/// Every instance made here is a Merge, with the relational object holding only the given
		/// type.
		/// </summary>
		public static PostDeployAdapterAction CreateInstance(MD.Deployment.Catalog catalogObject, Objects type)
		{
			return new PostDeployAdapterAction
			{
				CatalogObject = catalogObject,
				ScriptActionType = ScriptActionType.Merge,
				RelationalObject = new RelationalObjectForAdapter {Type = type}
			};
		}

		public MD.Deployment.Catalog CatalogObject { get; set; }

		/// <summary>
		/// Hashes the concatenation of RelationalType and ProviderType as strings.
		/// </summary>
		public override int GetHashCode()
		{
			return string.Concat(RelationalType, ProviderType).GetHashCode();
		}

		public override bool Equals(object obj)
		{
			// Equal whenever the other object is a PostDeployAdapterAction with the same hash, so
			// two actions with different CatalogObjects but the same type pair compare equal.
			return obj is PostDeployAdapterAction && (obj.GetHashCode() == GetHashCode());
		}
	}
}
