/*
 * Builds per-language localization data for entities whose attributes can be localized, and passes
 * edited results on for saving. GetEntitiesResources fetches stored translations for all requested
 * entities in one query. For each entity it then reads the localizable attributes and a table of
 * default values from the entity's source. It turns the stored rows into resources and adds a
 * default-valued resource for every row and attribute pair that has no stored translation. The
 * only shared state is the injected metadata facade; saving goes straight to the static
 * DataContext.
 */
using System;
using Prirenor.Interfaces.Multilanguage;
using Prirenor.Interfaces.Multilanguage.Model;
using Prirenor.MD.Services.Metadata;
using Prirenor.Injection.Attributes;
using PrireNor.DataServices;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Prirenor.MD.Services.Utilities;

namespace Prirenor.MD.Services.Multilanguage
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class EntitiesMultilanguageFacade : IEntitiesMultilanguageFacade
    {
        private readonly IMetadataRelationalFacade _metadataRelationalFacade;

        public EntitiesMultilanguageFacade(IMetadataRelationalFacade metadataRelationalFacade)
        {
            _metadataRelationalFacade = metadataRelationalFacade;
        }

        public List<ParameterEntityLocalization> GetEntities()
        {
            var entities = _metadataRelationalFacade.GetEntitiesWithLocalizableAttribs();

            return
                entities.Select(
                    entity =>
                    new ParameterEntityLocalization { GuidEntity = entity.Guid, IdEntity = entity.Id, Name = entity.Name })
                    .ToList();
        }

        /// <summary>
        /// Returns null, not an empty list, when the language name is unknown; otherwise it returns
        /// one entry per requested entity id, in the order of the id list.
        /// </summary>
        public List<ParameterEntityLocalization> GetEntitiesResources(string languageName, List<int> entities)
        {
            var entitiesResources = new List<ParameterEntityLocalization>();
            var language = _metadataRelationalFacade.GetLanguageByName(languageName);
            if (language == null)
            {
                return null;
            }

            // An empty id list means every entity with localizable attributes; the ids are added
            // to the caller's own list, so the caller sees that list filled after the call.
            if (entities.Count == 0)
            {
                var entitiestList = _metadataRelationalFacade.GetEntitiesWithLocalizableAttribs();

                //Add new list index
                entities.AddRange(entitiestList.Select(entity => entity.Id));
            }

            // One query covers all entity ids; the rows are split per entity later by
            // SetEntitiesResources.
            var entitiesResourcesDb = _metadataRelationalFacade.GetEntitiesResources(entities, language.Id);
            foreach (var entityId in entities)
            {
                var entity = _metadataRelationalFacade.GetEntityById(entityId);

                var attributes = _metadataRelationalFacade.GetLocalizableAttributesByEntity(entity.Id);
                //DataTable with default values 
                var entitiesResourcesByDefault = entity.SourceType == EnumEntitySource.Special
                                                     ? _metadataRelationalFacade.GetSpecialEntitiesResourcesByDefault(entity.Source, entity.EKSource, entity.SurrogateKey, attributes)
                                                     : _metadataRelationalFacade.GetEntitiesResourcesByDefault(entity.Source, entity.SurrogateKey, attributes);

                //Entities resources
                var parameterEntityLocalization = SetEntitiesResources(entitiesResourcesDb, entityId, entity);

                // Fill default entity resources not found.  
                entitiesResources.Add(SetEntitiesResourcesByDefault(entitiesResourcesByDefault, attributes,
                                                                    parameterEntityLocalization));
            }

            return entitiesResources;
        }

        /// <summary>
        /// Completes the stored resources with defaults: each default row, keyed by its first
        /// column, is checked against each attribute, and a missing pair is added with the value
        /// from the column named by the attribute's Source. Example: 2 default rows and 3
        /// attributes give 6 pairs; if 4 already have stored translations, 2 resources are added.
        /// Existing resources are never overwritten.
        /// </summary>
        private static ParameterEntityLocalization SetEntitiesResourcesByDefault(DataTable entitiesResourcesByDefault,
                                                                                 List<PrireNor.BusinessEntities.Entities.Attribute> attributes,
                                                                                 ParameterEntityLocalization
                                                                                     parameterEntityLocalization)
        {
            var entitiesDefaultRows = entitiesResourcesByDefault.Select();

            // Default record rows    
            for (var j = 0; j < entitiesDefaultRows.Length; j++)
            {
                // Column from which it will recover the localizable attribute
                foreach (var entityLocalizableAttribute in attributes)
                {
                    // Per-iteration copies captured by the lambda; Any() evaluates the query right
                    // away.
                    var row = j;
                    var attributeIndex = entityLocalizableAttribute;
                    var resourceAvailable = parameterEntityLocalization.Resources.Where(xy => xy.IdSurrogateKey == Convert.ToInt32(entitiesDefaultRows[row][0]) && xy.Attrib == attributeIndex.Source);
                    if (!resourceAvailable.Any())
                    {
                        // Insert resource with default value  
                        var entityResource = new EntityResource
                        {
                            IdSurrogateKey = Convert.ToInt32(entitiesDefaultRows[j][0]),
                            IdAttrib = entityLocalizableAttribute.Id,
                            Attrib = entityLocalizableAttribute.Source,
                            Value = Convert.ToString(entitiesDefaultRows[j][entityLocalizableAttribute.Source])
                        };
                        parameterEntityLocalization.Resources.Add(entityResource);
                    }
                }
            }
            return parameterEntityLocalization;
        }

        /// <summary>
        /// Turns the rows of the shared table whose idEnt column equals the entity id into
        /// resources, reading columns by position: surrogate key, attribute id, attribute name,
        /// value. The table must keep that column order.
        /// </summary>
        private static ParameterEntityLocalization SetEntitiesResources(DataTable dt, int ent, Prirenor.BusinessEntities.Entities.Entity entity)
        {
            // Select rows available in each entity
            var entityResources = dt.Select("idEnt = " + ent);

            var entityResourcesAvailable = new ParameterEntityLocalization
            {
                GuidEntity = entity.Guid,
                IdEntity = ent,
                Name = entity.Name,
                Resources = new List<EntityResource>()
            };

            for (var j = 0; j < entityResources.Length; j++)
            {
                var entityResource = new EntityResource
                {
                    IdSurrogateKey = Convert.ToInt32(entityResources[j][0]),
                    IdAttrib = Convert.ToInt32(entityResources[j][1]),
                    Attrib = Convert.ToString(entityResources[j][2]),
                    Value = Convert.ToString(entityResources[j][3])
                };
                entityResourcesAvailable.Resources.Add(entityResource);
            }

            return entityResourcesAvailable;
        }

        /// <summary>
        /// Passes the edited resources for the given language straight to the static DataContext;
        /// nothing is checked here first.
        /// </summary>
        public void SaveEntitiesResources(string language, List<ParameterEntityLocalization> resources)
        {
            DataContext.Globalization.SaveLocalizationForParametricValues(language, resources);
        }
    }
}
