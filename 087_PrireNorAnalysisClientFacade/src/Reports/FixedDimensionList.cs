/*
 * Serves the dimensions that are fixed for a workflow class, which come from the catalog service.
 * To list a dimension's items, its stored path is resolved with EntityPathSolver. A path ending in
 * a plain attribute yields a true/false pair. A path ending in an entity is handed to the
 * dimension entity factory, which builds the item list for that entity. Items are looked up by
 * guid only; lookup by numeric id is rejected.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.DA;
using PrireNor.Analysis.ClientFacade.Reports.Services;
using PrireNor.BusinessEntities;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.Log;
using PrireNor.Organization;
using PrireNor.Organization.Calendars;
using PrireNor.UI;
using PrireNor.WFES;
using System.Globalization;
using Prirenor.Metadata.Analytics;
using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class FixedDimensionList : IDimensionSelector
    {
        readonly IMetadataHelper _metadataHelper;
        readonly CConfiguration _configuration;
        readonly IDimensionEntityFactory _dimensionEntityFactory;
        private readonly ICatalogServiceFacade _catalogServiceFacade;

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedDimensionList"/> class.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="helper"></param>
        /// <param name="dimensionEntityFactory"></param>
        /// <param name="catalogServiceFacade"></param>
        public FixedDimensionList(CConfiguration configuration, IMetadataHelper helper, IDimensionEntityFactory dimensionEntityFactory, ICatalogServiceFacade catalogServiceFacade)
        {
            _metadataHelper = helper;
            _dimensionEntityFactory = dimensionEntityFactory;
            _configuration = configuration;
            _catalogServiceFacade = catalogServiceFacade;
        }

        public List<Dimension> GetDimensions(ICredential credential, int processId)
        {
            // When the workflow has no class, the helper returns "-1". That value is swapped for
            // Guid.Empty, because new Guid("-1") would throw a FormatException.
            string processGuid = _metadataHelper.GetWfClassGuidFromWorkflowId(processId);
            //Get Fixed dimension based  on wfclassid
            if (processGuid.Equals("-1", StringComparison.InvariantCultureIgnoreCase))
            {
                processGuid = Guid.Empty.ToString();
            }

            List<Prirenor.Metadata.Analytics.Dimension> dimensions = _catalogServiceFacade.GetFixedDimensionByWorkflowClass(new Guid(processGuid));
            List<Dimension> output = new List<Dimension>();
            for (int index = 0; index < dimensions.Count; index++)
            {
                Prirenor.Metadata.Analytics.Dimension currentDimension = dimensions[index];
                Dimension currentModel = new Dimension
                {
                    Guid = currentDimension.Id.ToString(),
                    Name = currentDimension.DisplayName,
                    Description = currentDimension.Description ?? string.Empty,
                    Type = "fixed"
                };
                output.Add(currentModel);
            }
            return output;
        }

        /// <summary>
        /// Fixed dimensions are looked up by guid.
        /// </summary>
        public List<DimensionItemValue> GetDimensionItemsByDimensionId(ICredential credential, int id)
        {
            throw new NotSupportedException("Fixed dimensions are looked up by guid.");
        }

        public List<DimensionItemValue> GetDimensionItemsByDimensionGuid(ICredential credential, string guid)
        {
            // A malformed guid makes new Guid throw a FormatException before any path is resolved.
            EntityPathSolver solver = new EntityPathSolver(_metadataHelper.GetFixedDimensionPathById(new Guid(guid)));
            IPathModel model = solver.GetEntityPath();
            // An attribute path means the dimension is a yes/no value, so no entity query is
            // needed.
            if (model is AttributeModel)
            {
                return BuildAttributeModel();
            }
            // The solver only ever produces an entity or an attribute model, so after the
            // attribute check this cast holds.
            string entityName = ((EntityModel)model).GetEntityName();

            EntityHelperModel entity = _metadataHelper.GetEntityModel(entityName);
            bool hasRestriction = false;
            // Only parametric entities (type 2) are checked for an entity key. If one exists, the
            // factory key is the type itself; every other case uses key "1". Example: type 2 with
            // a key gives GetInstance("2"), while type 2 without a key, or type 3, gives
            // GetInstance("1").
            if (entity.EntityType == 2)
            {
                hasRestriction = _metadataHelper.ParametricEntityHasEntityKey(entity.Id);
            }
            if (hasRestriction)
            {
                return _dimensionEntityFactory.GetInstance(entity.EntityType.ToString(CultureInfo.InvariantCulture)).GetItemsModel(entity, "fixed");
            }
            return _dimensionEntityFactory.GetInstance("1").GetItemsModel(entity, "fixed");
        }

        private List<DimensionItemValue> BuildAttributeModel()
        {
            // The ids 1 and 0 stand for true and false. These names are lowercase, unlike the
            // capitalized pair in UserDimensionList.
            return new List<DimensionItemValue>() { 
                new DimensionItemValue()
                    {
                        Id = 1, Name = "true", Type = "fixed"
                    },
                new DimensionItemValue()
                    {
                        Id = 0, Name = "false", Type = "fixed"
                    }
            };
        }

        /// <summary>
        /// Builds the dimension model.
        /// </summary>
        private List<Dimension> BuildDimensionModel(DataTable data)
        {
            // Maps rows with the columns idDimension, guidDimension, dimDisplayname and
            // dimDescription. Convert.ToString turns a DBNull value into an empty string.
            List<Dimension> output = new List<Dimension>();
            foreach (DataRow row in data.Rows)
            {
                Dimension model = new Dimension();

                model.Id = row["idDimension"].ToString();
                model.Guid = row["guidDimension"].ToString();
                model.Name = Convert.ToString(row["dimDisplayname"], CultureInfo.InvariantCulture);
                model.Description = Convert.ToString(row["dimDescription"], CultureInfo.InvariantCulture);
                model.Type = "fixed";
                output.Add(model);
            }

            return output;
        }
    }
}
