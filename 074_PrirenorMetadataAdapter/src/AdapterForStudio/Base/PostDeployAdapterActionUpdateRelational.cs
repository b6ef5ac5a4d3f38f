/*
 * Relational updater for post-deployment actions: it reads the object type from the action's
 * RelationalObjectForAdapter and calls the matching CatalogAdapterFacade save method. The save
 * happens immediately as a side effect of GetScript, and no script is produced. Object types
 * without a case throw.
 */
using System;
using Prirenor.Catalog;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.AdapterForStudio.Entity;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base
{
	[DefaultLifetimeScope(LifetimeScopeType.Singleton)]
	internal class PostDeployAdapterActionUpdateRelational : IUpdateRelational
	{
		private readonly ICatalogAdapterFacade _catalogAdapterFacade;

		public PostDeployAdapterActionUpdateRelational(ICatalogAdapterFacade catalogAdapterFacade)
		{
			_catalogAdapterFacade = catalogAdapterFacade;
		}

		#region Implementation of IUpdateRelational

		/// <summary>
		/// Always returns an empty string after saving, so a caller that runs the returned script
		/// has nothing to execute.
		/// </summary>
		public string GetScript(AdapterAction adapterAction)
		{
			// The cast throws InvalidCastException if the action's RelationalObject is not a
			// RelationalObjectForAdapter.
			var objType = ((RelationalObjectForAdapter) adapterAction.RelationalObject).Type;
			switch (objType)
			{
				case Objects.Application:
					_catalogAdapterFacade.SaveApplication(adapterAction);
					break;
				case Objects.ScopeAttributes:
					_catalogAdapterFacade.SaveAttrib(adapterAction);
					break;
				case Objects.Category:
					_catalogAdapterFacade.SaveCategory(adapterAction);
					break;
				case Objects.Entity:
					_catalogAdapterFacade.SaveEntity(adapterAction);
					break;
				case Objects.Fact:
					_catalogAdapterFacade.SaveFact(adapterAction);
					break;
				case Objects.EntityValue:
					_catalogAdapterFacade.SaveEntityValue(adapterAction);
					break;
				default:
					// Any object type outside the six cases, for example Objects.Diagram, raises
					// an Exception naming the type.
					throw new Exception(string.Format("AdapterAction has not implementation for objType {0}", objType));
			}

			return string.Empty;
		}

		#endregion
	}
}
