/*
 * Serves dimensions that users define and that are stored in GRUSERDIMENSION. The list is filtered
 * by the user and, when the workflow has a class, also by that class. Items for one dimension are
 * found by numeric id: its path is resolved with EntityPathSolver. A path ending in a plain
 * attribute yields a True/False pair. A path ending in an entity is passed to the dimension entity
 * factory, which builds the items. Lookup by guid is rejected.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Analysis.ClientFacade.Reports.Services;
using PrireNor.BusinessEntities;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.Log;
using PrireNor.UI;
using PrireNor.WFES;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class UserDimensionList : IDimensionSelector
    {
        private readonly CConfiguration _dbConfig;
        private readonly IMetadataHelper _metadataHelper;
        readonly IDimensionEntityFactory _dimensionEntityFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserDimensionList"/> class.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="metadataHelper">The metadata helper.</param>
        /// <param name="dimensionEntityFactory"></param>
        public UserDimensionList(CConfiguration configuration, IMetadataHelper metadataHelper, IDimensionEntityFactory dimensionEntityFactory)
        {
            _dbConfig = configuration;
            _metadataHelper = metadataHelper;
            _dimensionEntityFactory = dimensionEntityFactory;
        }

        /// <summary>
        /// Gets the Dimension tables with process
        /// </summary>
        /// <param name="credential">credential</param>
        /// <param name="wfclassId">The wfclass id.</param>
        /// <returns></returns>
        public List<Dimension> GetDimensionsWithProcess(ICredential credential, int wfclassId)
        {
            int idUser = credential.UserId;
            using (IDataProvider provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(_dbConfig))
            {
                // Both values are bound as 4-byte integer parameters instead of being written into
                // the SQL text.
                provider.AddParameter("@idUser", EDataType.Int, 4, idUser);
                provider.AddParameter("@idWfClass", EDataType.Int, 4, wfclassId);
                string query = "SELECT idUserDimension, dimName, dimDisplayname, dimDescription " +
                " FROM GRUSERDIMENSION " +
                " WHERE idUser = @idUser " +
                " AND idWfClass = @idWfClass";

                DataSet data = provider.RunQuery(query, "dimension");
                // The result is stored as "dimension" and read back as "Dimension". This works
                // because DataSet table lookup by name ignores case when no two tables differ only
                // by case.
                DataTable result = data.Tables["Dimension"];

                return BuildDimensionModel(result);
            }
        }

        /// <summary> 
        /// Gets the dimension tables of the user without process
        /// </summary>
        /// <param name="credential">credential</param>
        public List<Dimension> GetDimensionsWithoutProcess(ICredential credential)
        {
            int idUser = credential.UserId;
            using (IDataProvider provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(_dbConfig))
            {
                provider.AddParameter("@idUser", EDataType.Int, 4, idUser);
                string query = "SELECT idUserDimension, dimName, dimDisplayname, dimDescription " +
                " FROM GRUSERDIMENSION " +
                " WHERE idUser = @idUser ";

                DataSet data = provider.RunQuery(query, "dimension");
                DataTable result = data.Tables["Dimension"];

                return BuildDimensionModel(result);
            }
        }

        /// <summary>
        /// Obtiene las dimensiones de usuario
        /// </summary>
        /// <param name="credential">Credenciales de usuario</param>
        /// <param name="processId"> processId</param>
        public List<Dimension> GetDimensions(ICredential credential, int processId)
        {
            int wfClassId = _metadataHelper.GetWfClassIdFromWorkflowId(processId);

            // A class id of zero or below means the workflow has no class, so every dimension of
            // the user is returned, with no filter on class.
            if (wfClassId > 0)
            {
                return GetDimensionsWithProcess(credential, wfClassId);
            }

            return GetDimensionsWithoutProcess(credential);
        }

        /// <summary>
        /// User-defined dimensions are looked up by id.
        /// </summary>
        public List<DimensionItemValue> GetDimensionItemsByDimensionGuid(ICredential credential, string guid)
        {
            throw new NotSupportedException("User-defined dimensions are looked up by id.");
        }

        public List<DimensionItemValue> GetDimensionItemsByDimensionId(ICredential credential, int id)
        {
            // The solver throws if the first segment of the stored path names no known entity.
            EntityPathSolver solver = new EntityPathSolver(_metadataHelper.GetUserDimensionPathById(id));
            IPathModel model = solver.GetEntityPath();

            // An attribute path means a yes/no dimension, so a fixed True/False list is returned
            // without querying the entity.
            if (model is AttributeModel)
            {
                return BuildAttributeModel();
            }

            string entityName = model.GetEntityName();
            EntityHelperModel entity = _metadataHelper.GetEntityModel(entityName);
            bool hasRestriction = false;
            // Only parametric entities (type 2) are checked for an entity key. With a key, the
            // factory key is "2"; otherwise it is "1". Example: type 2 without a key, or type 3,
            // both use GetInstance("1").
            if (entity.EntityType == 2)
            {
                hasRestriction = _metadataHelper.ParametricEntityHasEntityKey(entity.Id);
            }
            if (hasRestriction)
            {
                return _dimensionEntityFactory.GetInstance(entity.EntityType.ToString(CultureInfo.InvariantCulture)).GetItemsModel(entity, "user-defined");
            }
            return _dimensionEntityFactory.GetInstance("1").GetItemsModel(entity, "user-defined");
        }

        private List<DimensionItemValue> BuildAttributeModel()
        {
            return new List<DimensionItemValue>() { 
                new DimensionItemValue()
                    {
                        // Ids 1 and 0 stand for true and false. Type "user-defined" keeps later
                        // item requests routed to this class.
                        Id = 1, Name = "True", Type = "user-defined"
                    },
                new DimensionItemValue()
                    {
                        Id = 0, Name = "False", Type = "user-defined"
                    }
            };
        }

        /// <summary>
        /// Builds the dimension model.
        /// </summary>
        private List<Dimension> BuildDimensionModel(DataTable data)
        {
            List<Dimension> output = new List<Dimension>();
            foreach (DataRow row in data.Rows)
            {
                Dimension model = new Dimension
                {
                    Id = row["idUserDimension"].ToString(),
                    Name = row["dimDisplayname"].ToString(),
                    Description = row["dimDescription"].ToString(),
                    Type = "user-defined",
                    Guid = string.Empty
                };

                output.Add(model);
            }

            return output;
        }
    }
}
