/*
 * Builds EntityRelational objects from table rows, keyed by the guidEnt column. The injected
 * mapper copies each row's columns onto a new object, and Load walks every row and returns the
 * dictionary, which is empty for an empty table.
 */
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.UtilCommon;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using EntityRelational = Prirenor.Metadata.Adapter.Process.Entities.Relational.EntityRelational;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Loader
{
    internal class EntityLoader : ISpecificRelationalDataLoader
    {
        private readonly IDataRowRelationalObjectMapper _mapper;

        public EntityLoader(IDataRowRelationalObjectMapper mapper)
        {
            _mapper = mapper;
        }

        public Dictionary<Guid, IRelationalObject> Load(DataTable relationalData)
        {
            var objects = new Dictionary<Guid, IRelationalObject>();
            foreach (DataRow drEntities in relationalData.Rows)
            {
                FillDictionary(objects, drEntities);
            }

            return objects;
        }

        void FillDictionary(Dictionary<Guid, IRelationalObject> entities, DataRow drEntities)
        {
            var guidEntity = UtilCommons.NullToGuid(drEntities["guidEnt"]);
            EntityRelational entity = null;
            // A row whose guid is already loaded is skipped, so the first row for each guid
            // decides the object's values. For example, rows G, G and H give two objects, and G is
            // taken from the first row.
            if (entities.ContainsKey(guidEntity))
            {
                entity = (EntityRelational)entities[guidEntity];
                return;
            }

            entity = FillPhaseRelationalProperties(drEntities);
            entities.Add(guidEntity, entity);
        }

        private EntityRelational FillPhaseRelationalProperties(DataRow drEntity)
        {
            var entity = new EntityRelational();
            // The mapper alone decides which columns are copied onto the entity.
            _mapper.Map(drEntity, entity);

            return entity;
        }
    }
}
