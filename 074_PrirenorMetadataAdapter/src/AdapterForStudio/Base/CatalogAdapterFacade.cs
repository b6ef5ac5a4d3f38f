/*
 * Routes post-deployment adapter actions to the entity or the application-and-category adapter,
 * unwrapping the catalog object each action carries. Every method casts its argument to
 * PostDeployAdapterAction. Attribute, entity and fact saves all go to the same entity Save call.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.ApplicationsAndCategories;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base
{
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
	internal class CatalogAdapterFacade :   ICatalogAdapterFacade
	{
		private readonly IEntityAdapterForStudio _entityAdapterForStudio;
		private readonly IApplicationAndCategoryAdapterForStudio _applicationAndCategoryAdapterForStudio;

		public CatalogAdapterFacade(IEntityAdapterForStudio entityAdapterForStudio, IApplicationAndCategoryAdapterForStudio applicationAndCategoryAdapterForStudio)
		{
			_entityAdapterForStudio = entityAdapterForStudio;
			_applicationAndCategoryAdapterForStudio = applicationAndCategoryAdapterForStudio;
		}

		/// <summary>
		/// The cast throws InvalidCastException if an AdapterAction of any other subtype is passed,
		/// and the same holds for every method below.
		/// </summary>
		public void SaveAttrib(AdapterAction adapterAction)
		{
			_entityAdapterForStudio.Save(((PostDeployAdapterAction) adapterAction).CatalogObject);
		}

		public void SaveApplication(AdapterAction adapterAction)
		{
			_applicationAndCategoryAdapterForStudio.SaveApplication(((PostDeployAdapterAction) adapterAction).CatalogObject);
		}

		public void SaveCategory(AdapterAction adapterAction)
		{
			_applicationAndCategoryAdapterForStudio.SaveCategory(((PostDeployAdapterAction) adapterAction).CatalogObject);
		}

		public void SaveEntity(AdapterAction adapterAction)
		{
			_entityAdapterForStudio.Save(((PostDeployAdapterAction) adapterAction).CatalogObject);
		}

		/// <summary>
		/// Entity values use a separate SaveEntityValue call, unlike entities, facts and
		/// attributes, which share Save.
		/// </summary>
		public void SaveEntityValue(AdapterAction adapterAction)
		{
			_entityAdapterForStudio.SaveEntityValue(((PostDeployAdapterAction) adapterAction).CatalogObject);
		}

		public void SaveFact(AdapterAction adapterAction)
		{
			_entityAdapterForStudio.Save(((PostDeployAdapterAction) adapterAction).CatalogObject);
		}
	}
}
