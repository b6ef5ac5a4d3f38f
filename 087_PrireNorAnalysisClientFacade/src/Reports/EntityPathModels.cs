/*
 * Holds the result of resolving a dotted entity path: the name of the target entity and the
 * ordered table joins that reach it, plus the attribute name when the path ends in a plain
 * attribute. EntityPathModelFactory hands out an entity or an attribute model by key, and the path
 * solver clears it, adds joins and sets the names.
 */
using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal abstract class EntityPathModelBase
    {
        protected EntityPathModelBase()
        {
            Path = new List<PathModel>();
        }
        protected string EntityName { get; set; }

        protected List<PathModel> Path { get; set; }

        public void Add(PathModel model)
        {
            // PathModel does not override Equals, so Contains compares references. Two separate
            // PathModel objects with identical tables and columns are both kept.
            if (!Path.Contains(model))
            {
                Path.Add(model);
            }
        }

        public void SetEntityName(string name)
        {
            EntityName = name;
        }

        public string GetEntityName()
        {
            return EntityName;
        }

        public void Clear()
        {
            Path = new List<PathModel>();
        }

        public List<PathModel> GetPath()
        {
            // Guards against a null list set through the protected setter. Callers receive the
            // live list, not a copy.
            return Path ?? new List<PathModel>();
        }
    }

    internal static class EntityPathModelFactory
    {
        private static Dictionary<string, IPathModel> _models;

        /// <summary>
        /// Models this instance.
        /// </summary>
        public static Dictionary<string, IPathModel> Models
        {
            // Every read builds fresh AttributeModel and EntityModel instances and overwrites
            // _models. Each caller therefore gets its own model, and a value assigned through the
            // setter is replaced on the next read.
            get
            {
                Dictionary<string, IPathModel> output = new Dictionary<string, IPathModel>
                {
                    {"attribute", new AttributeModel()},
                    {"entity", new EntityModel()}
                };

                _models = output;

                return output;
            }
            set
            {
                _models = value;
            }
        }

        /// <summary>
        /// Gets the entity path model.
        /// </summary>
        /// <param name="type">type</param>
        /// <returns></returns>
        public static IPathModel GetEntityPathModel(string type)
        {
            // Returns null for any key other than "attribute" or "entity". Models is read twice
            // here, so the instance returned comes from the second build.
            if (!Models.ContainsKey(type))
            {
                return null;
            }
            return Models[type];
        }
    }

    internal class EntityModel : EntityPathModelBase, IPathModel
    {
        public EntityModel()
        { }
    }

    internal class AttributeModel : EntityPathModelBase, IPathModel
    {
        /// <summary>
        /// The attribute name.
        /// </summary>
         public string AttributeName { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeModel"/> class.
        /// </summary>
        public AttributeModel()
        { }
    }

    /// <summary>
    /// One join step: SourceTable.SourceForeignColumn is matched against
    /// TargetTable.TargetPrimaryKey.
    /// </summary>
    internal class PathModel
    {
        /// <summary>
        /// Source table
        /// </summary>
        public string SourceTable { get; set; }

        ///<summary>
        ///Source Column
        /// </summary>
        public string SourceForeignColumn { get; set; }

        /// <summary>
        /// Target Table
        /// </summary>
        public string TargetTable { get; set; }

        /// <summary>
        /// Target PrimaryKey
        /// </summary>
        public string TargetPrimaryKey { get; set; }
    }
}
