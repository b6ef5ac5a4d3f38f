/*
 * Writes the values posted with a request into the current scope context's data context, choosing
 * a data storer for each value by its runtime type. Plain values bound for a generic entity or an
 * ad hoc case scope may first be turned into entity objects by PrepareXpathValue, which looks the
 * xpath up in the ad hoc process schema. After the values are stored, entity scope contexts commit
 * on save-type actions and drop global cache entries tied to users. The data context must already
 * be set, and the factories' chains do this by running an update-data-context step first.
 */
namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
	using System;
	using System.Xml.XPath;
	using PrireNor.PAL;
	using PrireNor.Render.JQuery.Model.Data;
	using PrireNor.Render.JQuery.Model.Request;
	using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
	using PrireNor.Render.JQuery.Model.Request.Context;
	using PrireNor.EntityManager;
	using PrireNor.EntityManager.Persistence;
	using PrireNor.EntityManager.EntityManager.Entities;
	using PrireNor.Render.JQuery.ExceptionManagement;
	using PrireNor.Render.JQuery.Trace;
	using PrireNor.Cache;
    using PrireNor.Web.Interfaces.AdhocProcesses;
    using Prirenor.Injection;
    using Prirenor.Metadata.Process.AdHoc;
    using System.Linq;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;

	/// <summary>
	/// Class for process a SaveData action
	/// </summary>
	internal class SaveDataProcessor : ActionHandler
	{
		// Trace log
		static RenderTrace log = new RenderTrace(typeof(SaveDataProcessor));

		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		internal SaveDataProcessor()
		{
		}

		#endregion

		#region Methods
		/// <summary>
		/// Process action: SaveData
		/// </summary>
		/// <param name="requestInfo"></param>
		/// <returns></returns>
		protected override RequestInfo ProcessAction(RequestInfo requestInfo)
		{
			// The current user's id is cached under CUS in the operation cache before anything is
			// stored.
			CCacheManager.OperationCache.Add("CUS", "CUS", requestInfo.Credential.iUserId);
			log.LogParameters("ProcessAction", requestInfo);
			ScopeContext scopeContext = requestInfo.RequestContext.CurrentScopeContext;

			if (scopeContext.DataContext == null)
			{
				throw new System.ArgumentNullException("Data Context");
			}

			IXPathable xpathable = scopeContext.DataContext;

			// Values are stored one at a time in order. If a value of unknown type throws below,
			// the values before it have already been written to the data context.
			foreach (IValueTO valueTO in requestInfo.RequestData)
			{
				AbstractDataStorer dataStorer = null;

				// The first matching type test wins, so the order of these tests decides which
				// storer handles a value.
				if (valueTO is ValueTO)
				{
					dataStorer = new XPathValueDataStorer();

				}
                else if (valueTO is MxMBidirectionalRelationValueTO)
				{
					dataStorer = new MxMBidirectionalRelationshipDataStorer();
				}
				else if (valueTO is MxMUnidirectionalRelationValueTO)
				{
					dataStorer = new MxMUnidirectionalRelationshipDataStorer();
				}
				else if (valueTO is DisabledEntityTO)
				{
					dataStorer = new EntityDisabledDataStorer();
				}
				else if (valueTO is UserAuthTO)
				{
					dataStorer = new UserAuthDataStorer();
				}
                else if (valueTO is MxMUnidirectionalRelationWithoutFilterValueTO)
                {
                    dataStorer = new MxMUnidirectionalRelationWithoutFilterDataStorer();
                }
                else if (valueTO is ActivityItemsTO)
                {
                    dataStorer = new ActivityItemsDataStorer();
                }
				else
				{
					throw new System.ArgumentException("Invalid data value TO type");
				}
				
				// Evaluate if value has changed for ex/entity
				if ((xpathable is IGenericBaseEntity || xpathable is IAdhocCaseScope) &&
                    requestInfo.Action != Actions.ADDFILE && requestInfo.Action!=Actions.SAVEFILE &&
                    valueTO is ValueTO)
				{
					// Only plain ValueTO values reach this point, so the cast always succeeds.
					ValueTO propValueTO = valueTO as ValueTO;

					string pureXpath = propValueTO.Xpath;
					
					// If request is from a relationship, added relation xpath to current xpath
					var relationRequestInfo = requestInfo as RelationRequestInfo;
					
					if (relationRequestInfo != null)
					{
						// For example, relation xpath "Order.Items" and value xpath "Price" give
						// "Order.Items.Price".
						pureXpath = relationRequestInfo.RelationXpath + '.' + pureXpath;
					}

					RequestContext requestContext = requestInfo.RequestContext;

					// Null values skip conversion and are stored as null.
					if (propValueTO.Value != null)
					{
						// PrepareXpathValue casts the current scope to IAdhocCaseScope, so this
						// path needs the current scope to be an ad hoc case scope.
						propValueTO.Value = PrepareXpathValue(requestContext.CurrentScopeContext.CurrentScope, pureXpath, propValueTO.Value);
					}
				}

				// Save the value
				dataStorer.SaveData(xpathable, valueTO);
			} // foreach

			// Commit value if is for an entity
			if (scopeContext is EntityScopeContext)
			{
				// Only these actions commit here, and other actions leave the stored data
				// uncommitted by this handler.
				if (requestInfo.Action == Actions.SAVE
                    || requestInfo.Action == Actions.TRYSAVE
                    || requestInfo.Action == Actions.SAVEUSER
                    || requestInfo.Action == Actions.SAVEUSERIMAGE
					|| requestInfo.Action == Actions.SAVEUSERPREFERENCES)
				{
					scopeContext.CurrentScope.commitData();
				}
			}

			// Clean cache for user photo
			if (scopeContext is EntityScopeContext)
			{
				if (requestInfo.Action == Actions.SAVEUSERIMAGE)
				{
					// The cached photo is keyed by user id, so only the current user's entry is
					// dropped.
					CCacheManager.GlobalCache.Remove("USERPHOTO", requestInfo.Credential.UserId.ToString());
                }
			}

			// Clean cache for automatic assignment
			if (scopeContext is EntityScopeContext)
			{
				// After a user is saved, each listed global cache region is cleared with the key
				// "*". Only the authorized-items region name includes the current user's id.
				if (requestInfo.Action == Actions.SAVEUSER)
				{
					// For WFClasses
                    CCacheManager.GlobalCache.Remove("WFCLS", "*");

					// For Automatic Escalation
                    CCacheManager.GlobalCache.Remove("AE", "*");

					// For user authorized
                    CCacheManager.GlobalCache.Remove("AuthorizedItems-" + requestInfo.Credential.UserId.ToString(), "*");
					
					// For Config Actions
                    CCacheManager.GlobalCache.Remove("ACI", "*");
				}
			}

			return requestInfo;
		}

        /// <summary>
        /// Prepare xpath and value for setting xpath on scope
        /// </summary>
        private object PrepareXpathValue(IScopeable scope, string xpath, object value)
        {
            if (xpath.IndexOf('[') > -1)
            {
                // Bracketed filters are stripped before the schema lookup. For example,
                // "Items[id=3].Name" becomes "Items.Name".
                xpath = Regex.Replace(xpath, "\\[[A-Za-z0-9.=\"'-]*\\]", "");
            }

            // Properties are matched by exact name, so an xpath with no matching schema property
            // returns the value unchanged.
            var adhocProperty = ServiceLocator.GlobalLazyComponentForLegacyCode<ILiveProcessDataSchemaService>.Service.FindBy(((IAdhocCaseScope)scope).GuidAdhocProcess).Properties.FirstOrDefault(x => x.Name == xpath);
            // Only Entity, MasterDetail and List properties are converted, and all other types
            // keep the posted value.
            if (adhocProperty != null && (adhocProperty.Type == AdhocPropertyType.Entity || adhocProperty.Type == AdhocPropertyType.MasterDetail || adhocProperty.Type == AdhocPropertyType.List))
            {
                var persistence = (AdhocPersistenceManagerLog)PersistenceManagerFactory.getPersistenceManager(scope);

                var relatedEntityId = adhocProperty.RelatedEntity;
                if (adhocProperty.Source == AdhocPropertySourceType.Entity)
                {
                    var entityTypeName = "PrireNor.EntityManager.Entities." + CEntityManager.GetEntity(relatedEntityId.Value).Name;
                    // For entity sources the value is a numeric id, for example "15" is looked up
                    // as 15L under the entity's full type name.
                    return persistence.InternalPersistenceManager.find(entityTypeName, Convert.ToInt64(value));
                }
                if (adhocProperty.Source == AdhocPropertySourceType.FreeList)
                {
                    // For free-list sources the value is parsed as a Guid that identifies the
                    // instance of the related entity.
                    return persistence.GetEntityInstance(relatedEntityId.Value, Guid.Parse(value.ToString()));
                }
                // For other sources the value is compared as a Guid with each predefined key. A
                // match yields a new entity that carries the key and its value, and no match falls
                // through to return the posted value.
                foreach (PredefinedValue predefinedValue in adhocProperty.PredefinedValues)
                {
                    var key = (Guid)predefinedValue.Key;
                    if (key == Guid.Parse(value.ToString()))
                    {
                        var entitySuggested = new GenericBaseEntity(true);
                        entitySuggested.SetGuid(key);
                        entitySuggested.SetGuidEnt(((IAdhocCaseScope)scope).GuidAdhocProcess);
                        entitySuggested.SetPropertyValue("key", key);
                        entitySuggested.SetPropertyValue("value", predefinedValue.Value);
                        return entitySuggested;
                    }
                }
            }
            return value;
        }

		#endregion
	}
}
