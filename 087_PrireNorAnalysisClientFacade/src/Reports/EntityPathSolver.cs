using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Defs;
using PrireNor.EntityManager;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Resolves a dotted path such as "Entity.attr.attr" into entities and attributes, and builds
    /// the join chain needed to reach the last segment.
    /// </summary>
    internal class EntityPathSolver
    {
        private readonly string[] _path;

        protected Dictionary<Tuple<string, int>, object> pathObjects;

        /// <summary>
        /// Sets and returns the model which presents the path
        /// </summary>
        /// <value>
        /// The model.
        /// </value>
        public IPathModel Model { get; set; }

        /// <summary>
        /// Inicializa los valores del objeto
        /// </summary>
        /// <param name="path">The path.</param>
        public EntityPathSolver(string path)
        {
            // An empty or null path is not handled. Null throws here, and an empty string yields a
            // single empty segment, which then fails the entity lookup.
            _path = path.Split('.');
            object pathObject = getPathObjects();

            // A path made only of an entity, or ending in an attribute that points to another
            // entity, counts as an entity path. Otherwise it is an attribute path.
            string modelType = pathObject is CEntity || pathObjectIsAttributeWithRelatedEntity(pathObject) ? "entity" : "attribute";
            Model = EntityPathModelFactory.GetEntityPathModel(modelType);
        }

        /// <summary>
        /// locate PathObjects for a path
        /// </summary>
        /// <returns></returns>
        protected object getPathObjects()
        {
            // Keys are a (segment, position) pair, so a name that repeats at different depths
            // stays distinct.
            this.pathObjects = new Dictionary<Tuple<string, int>, object>();

            CEntity entityObject = this.getEntity(this._path[0].ToString());
            if (entityObject != null)
            {
                pathObjects.Add(new Tuple<string, int>(_path[0].ToString(), 0), entityObject);
            }
            else
            {
                throw new BaseApplicationException(BaseApplicationException.ENumberError.CEntityMD_MetadataNotFound, string.Format("CEntities - Entity {0} not found.", _path[0].ToString()));
            }

            object oLastObject = entityObject;
            for (int i = 1; i < _path.Length; i++)
            {
                //get CAttribute of pathobject
                string columnName = _path[i].ToString();

                if (oLastObject is CEntity)
                {
                    // An unknown attribute name here depends on the Attributes indexer's
                    // behaviour. Later steps handle a null entry as a dead end.
                    CAttribute oAttribute = (oLastObject as CEntity).Attributes[columnName];
                    pathObjects.Add(new Tuple<string, int>(columnName, i), oAttribute);
                    oLastObject = oAttribute as CAttribute;
                }
                else if (oLastObject is CAttribute)
                {
                    // If the attribute has no related entity, null is stored, and the rest of the
                    // walk adds nothing. The loop then no longer matches either type.
                    CAttribute oAttribute = (oLastObject as CAttribute).RelatedEntity?.Attributes[columnName];
                    pathObjects.Add(new Tuple<string, int>(columnName, i), oAttribute);
                    oLastObject = oAttribute;
                }
            }

            return oLastObject;
        }

        private CEntity getEntity(string name)
        {
            // Matches on either the logical name or the source table name, and takes the first
            // match.
            return new List<CEntity>(CEntityManagerMD.GetAllEntities())
                .Where(entity => entity.Name.Equals(name) || entity.Source.Equals(name))
                .FirstOrDefault();
        }

        /// <summary>
        /// Retrieves the related entity for the path object at pathObjects[pathIndex].
        /// If the object is an entity, returns that entity. If the object is attribute and has
        /// a valid related entity, returns the attribute's related entity.
        /// </summary>
        /// <param name="pathIndex">index of the path object to retrieve the entity from</param>
        /// <returns></returns>
        private CEntity getEntityRelatedToPathObject(int pathIndex)
        {
            string columnName = _path[pathIndex].ToString();
            object pathObject = null;
            pathObjects.TryGetValue(new Tuple<string, int>(columnName, pathIndex), out pathObject);
            CEntity oEntity = pathObject as CEntity;

            if (oEntity != null)
            {
                return oEntity;
            }


            var oAttribute = pathObject as CAttribute;
            if (oAttribute != null && oAttribute.RelatedEntity != null)
            {
                return oAttribute.RelatedEntity;
            }

            return null;
        }


        /// <summary>
        /// Evaluates a path object and determines if it is an attribute related to an entity
        /// </summary>
        /// <param name="pathObjects">a path object from a parsed path</param>
        /// <returns></returns>
        public bool pathObjectIsAttributeWithRelatedEntity(object pathObjects)
        {
            CAttribute attribute = pathObjects as CAttribute;
            return attribute != null && attribute.RelatedEntity != null;
        }


        /// <summary>
        /// Fills the model with the table joins along the path and
        /// sets the entity name (and the attribute name when the
        /// path ends with an attribute).
        /// </summary>
        public IPathModel GetEntityPath()
        {
            // The model comes from a shared factory instance, so it is cleared before refilling.
            Model.Clear();
            int idx;
            CEntity sourceEntity = null;
            CEntity targetEntity = null;

            // The very last object in the path is either an attribute or an entity (already identified)
            for (idx = 0; idx + 1 < _path.Length; idx++)
            {
                // A join is added only where the next segment resolves to an entity, so plain
                // attributes add no join.
                targetEntity = getEntityRelatedToPathObject(idx + 1);

                if (targetEntity != null)
                {
                    // The current segment must resolve to an entity whenever the next one does.
                    // Otherwise sourceEntity is null and this throws.
                    sourceEntity = getEntityRelatedToPathObject(idx);

                    var model = new PathModel
                    {
                        SourceTable = sourceEntity.Source,
                        SourceForeignColumn = GetForeingColumn(sourceEntity, targetEntity),
                        TargetTable = targetEntity.Source,
                        TargetPrimaryKey = targetEntity.SurrogateKey
                    };

                    Model.Add(model);
                }
            }

            // Determines the entity name considering the path's last object
            if (Model is EntityModel)
            {
                // In this case, the path is just an entity
                Model.SetEntityName(this.getEntityRelatedToPathObject(_path.Length - 1).Source);
            }
            else
            {
                // In this case, the path is an attribute
                CEntity entity = getEntityRelatedToPathObject(_path.Length - 2);
                if (entity != null)
                {
                    Model.SetEntityName(entity.Source);
                }
            }


            // If the path ends with an attribute, then the attribute name is set to the model
            if (idx < _path.Length && Model is AttributeModel)
            {
                ((AttributeModel)Model).AttributeName = _path[_path.Length - 1];
            }

            return Model;
        }

        /// <summary>
        /// Returns the source column of the first attribute that references the target entity, or
        /// "" if none does.
        /// </summary>
        private string GetForeingColumn(CEntity entitySource, CEntity entityTarget)
        {
            foreach (string attribute in entitySource.Attributes.Keys)
            {
                CAttribute oAttribute = entitySource.Attributes[attribute];

                if (oAttribute.IdRelatedEntity == entityTarget.Id)
                {
                    return oAttribute.Source;
                }
            }

            return "";
        }
    }
}
