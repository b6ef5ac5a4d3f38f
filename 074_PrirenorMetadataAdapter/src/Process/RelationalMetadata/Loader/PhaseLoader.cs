/*
 * Converts table rows into PhaseRelational objects keyed by guidPhase. New guids are mapped onto
 * fresh objects by the injected mapper, and Load returns the dictionary once every row has been
 * visited.
 */
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.UtilCommon;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Loader
{
    internal class PhaseLoader : ISpecificRelationalDataLoader
    {
        private readonly IDataRowRelationalObjectMapper _mapper;

        public PhaseLoader(IDataRowRelationalObjectMapper mapper)
        {
            _mapper = mapper;
        }

        public Dictionary<Guid, IRelationalObject> Load(DataTable relationalData)
        {
            var objects = new Dictionary<Guid, IRelationalObject>();
            foreach (DataRow drPhase in relationalData.Rows)
            {
                FillDictionary(objects, drPhase);
            }

            return objects;
        }

        void FillDictionary(Dictionary<Guid, IRelationalObject> phases, DataRow drPhase)
        {
            var guidPhase = UtilCommons.NullToGuid(drPhase["guidPhase"]);
            PhaseRelational phase = null;
            // Only the first row per guid is mapped, and later rows with that guid are skipped
            // before Add. For example, rows P, Q, P produce two phases.
            if (phases.ContainsKey(guidPhase))
            {
                phase = (PhaseRelational)phases[guidPhase];
                return;
            }

            phase = FillPhaseRelationalProperties(drPhase);
            phases.Add(guidPhase, phase);
        }

        private PhaseRelational FillPhaseRelationalProperties(DataRow drPhase)
        {
            var phase = new PhaseRelational();
            // Property values come entirely from the mapper's column mapping.
            _mapper.Map(drPhase, phase);

            return phase;
        }
    }
}
