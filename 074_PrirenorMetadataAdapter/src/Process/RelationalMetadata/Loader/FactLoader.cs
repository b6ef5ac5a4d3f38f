/*
 * Reads FactRelational objects out of a DataTable, one per distinct guidFact value. Each new guid
 * gets a fresh object filled by the injected mapper, and Load returns the guid-to-object
 * dictionary after the last row.
 */
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.UtilCommon;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using FactRelational = Prirenor.Metadata.Adapter.Process.Entities.Relational.FactRelational;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Loader
{
    internal class FactLoader : ISpecificRelationalDataLoader
    {
        private readonly IDataRowRelationalObjectMapper _mapper;

        public FactLoader(IDataRowRelationalObjectMapper mapper)
        {
            _mapper = mapper;
        }

        public Dictionary<Guid, IRelationalObject> Load(DataTable relationalData)
        {
            var objects = new Dictionary<Guid, IRelationalObject>();
            foreach (DataRow drFacts in relationalData.Rows)
            {
                FillDictionary(objects, drFacts);
            }

            return objects;
        }

        void FillDictionary(Dictionary<Guid, IRelationalObject> facts, DataRow drFacts)
        {
            var guidFact = UtilCommons.NullToGuid(drFacts["guidFact"]);
            FactRelational fact = null;
            // Repeated guids are ignored after their first row, and Add is never reached for them,
            // so duplicates cannot throw. Rows F, F, F yield a single fact built from the first
            // row.
            if (facts.ContainsKey(guidFact))
            {
                fact = (FactRelational)facts[guidFact];
                return;
            }

            fact = FillPhaseRelationalProperties(drFacts);
            facts.Add(guidFact, fact);
        }

        private FactRelational FillPhaseRelationalProperties(DataRow drFact)
        {
            var fact = new FactRelational();
            // The column-to-property copying happens inside the mapper.
            _mapper.Map(drFact, fact);

            return fact;
        }
    }
}
