/*
 * Turns each row of a table into a BaWfClassEntityRelational keyed by the row's guidWfClassEntity
 * value. The injected mapper copies the row's columns onto a new object, and Load returns the
 * filled dictionary, which is empty when the table has no rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.UtilCommon;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Loader
{
    internal class BaWfClassEntityLoader : ISpecificRelationalDataLoader
    {
        private readonly IDataRowRelationalObjectMapper _mapper;

        public BaWfClassEntityLoader(IDataRowRelationalObjectMapper mapper)
        {
            _mapper = mapper;
        }

        public Dictionary<Guid, IRelationalObject> Load(DataTable relationalData)
        {
            var objects = new Dictionary<Guid, IRelationalObject>();
            foreach (DataRow drBaWfClassEntity in relationalData.Rows)
            {
                FillDictionary(objects, drBaWfClassEntity);
            }

            return objects;
        }

        private void FillDictionary(Dictionary<Guid, IRelationalObject> objects, DataRow drBaWfClassEntity)
        {
            var guidBaWfClassEntity = UtilCommons.NullToGuid(drBaWfClassEntity["guidWfClassEntity"]);
            var baWfClassEntity = FillProperties(drBaWfClassEntity);
            // There is no duplicate check here. Dictionary.Add throws ArgumentException when a
            // second row carries a guid that was already added, so each guid must appear once in
            // the table.
            objects.Add(guidBaWfClassEntity, baWfClassEntity);
        }

        private BaWfClassEntityRelational FillProperties(DataRow drBaWfClassEntity)
        {
            var baWfClassEntity = new BaWfClassEntityRelational();
            // Which columns reach the object is decided by the mapper, not here.
            _mapper.Map(drBaWfClassEntity, baWfClassEntity);
            return baWfClassEntity;
        }
    }
}
