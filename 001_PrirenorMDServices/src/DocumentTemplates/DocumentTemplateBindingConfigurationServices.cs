/*
 * Loads and deletes DocumentTemplateBindingConfiguration objects together with their linked
 * mapping and rule. GetById replaces the stored mapping reference with the full Mapping loaded
 * through the mapping service. It replaces the rule reference with a new TemplateRule carrying the
 * id that the rule service returns. GetByParentId fills every configuration the same way. Delete
 * removes the linked mapping before the configuration itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Tags;
using Prirenor.Catalog.Tags.Interfaces;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.DocumentTemplates;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Rules;

namespace Prirenor.MD.Services.DocumentTemplates
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class DocumentTemplateBindingConfigurationServices : ServiceBase<DocumentTemplateBindingConfiguration>, IDocumentTemplateBindingConfigurationServices, ICrudServices<DocumentTemplateBindingConfiguration>
    {
        private readonly ICatalogServices _catalogService;
        private readonly IMappingServices _mappingServices;
        private readonly IRuleServices _ruleServices;

        /// <summary>
        ///     Initializes a new instance of the
        ///     <see
        ///         cref="DocumentTemplateBindingConfigurationServices" />
        ///     class.
        /// </summary>
        /// <param name="catalogServices">The catalog services.</param>
        /// <param name="mappingServices">The mapping services.</param>
        /// <param name="ruleServices">The rule services.</param>
        public DocumentTemplateBindingConfigurationServices(ICatalogServices catalogServices, IMappingServices mappingServices, IRuleServices ruleServices)
            : base(catalogServices)
        {
            _catalogService = catalogServices;
            _mappingServices = mappingServices;
            _ruleServices = ruleServices;
        }

        /// <summary>
        ///     Gets the service by unique identifier.
        /// </summary>
        /// <param name="guid">The unique identifier.</param>
        /// <returns></returns>
        public new DocumentTemplateBindingConfiguration GetById(Guid guid)
        {
            var templateConfiguration = _catalogService.Load<DocumentTemplateBindingConfiguration>(guid, EMetadataItem.Detail);
            if (templateConfiguration != null)
            {
                if (templateConfiguration.TemplateMapping != null)
                {
                    templateConfiguration.TemplateMapping = _mappingServices.GetById(templateConfiguration.TemplateMapping.Id);
                }
                if (templateConfiguration.TemplateRule != null)
                {
                    // The rule reference must hold an id, because .Value on an empty nullable
                    // throws InvalidOperationException. Only the id is kept: the loaded rule's
                    // other data is not copied.
                    templateConfiguration.TemplateRule = new TemplateRule { Id = _ruleServices.GetById(templateConfiguration.TemplateRule.Id.Value).Id };
                }
            }
            return templateConfiguration;
        }

        /// <summary>
        ///     Gets the list by parent unique identifier.
        /// </summary>
        /// <param name="idParent">The unique identifier parent.</param>
        /// <returns></returns>
        public new List<DocumentTemplateBindingConfiguration> GetByParentId(Guid? idParent)
        {
            var templateConfigurations = _catalogService.LoadByParentId<DocumentTemplateBindingConfiguration>(idParent);
            // Each configuration is loaded a second time through GetById, so n children cost n
            // extra loads plus their mapping and rule lookups. ToList forces this lazy Select to
            // run at once.
            var templatesFilled = templateConfigurations.Select(configuration => GetById(configuration.Id));
            return templatesFilled.ToList();
        }
        /// <summary>
        /// Deletes the specified configuration.
        /// </summary>
        /// <param name="idConfiguration">The unique identifier.</param>
        public new void Delete(Guid idConfiguration)
        {
            // The base load is used because only the mapping id is needed. An empty guid makes it
            // throw ArgumentException, and an unknown id simply returns.
            var configuration = base.GetById(idConfiguration);
            if (configuration == null)
            {
                return;
            }
            if (configuration.TemplateMapping != null)
            {
                // The mapping is removed first and the configuration second. The rule is left in
                // place.
                _mappingServices.Delete(configuration.TemplateMapping.Id);
            }
            base.Delete(idConfiguration);
        }
        
    }
}
