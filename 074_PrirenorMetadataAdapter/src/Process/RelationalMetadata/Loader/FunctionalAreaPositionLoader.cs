/*
 * Loads functional area positions from rows that carry both position and functional area columns,
 * keyed by guidFunctionalAreaPosition. Each row either creates a position through the mapper or
 * finds the one already made for its guid. FillFunctionalArea may then attach a
 * FunctionalAreaRelational mapped from that same row, and the result holds one entry per distinct
 * position guid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.UtilCommon;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Loader
{
    internal class FunctionalAreaPositionLoader : ISpecificRelationalDataLoader
    {
        private readonly IDataRowRelationalObjectMapper _mapper;

        public FunctionalAreaPositionLoader(IDataRowRelationalObjectMapper mapper)
        {
            _mapper = mapper;
        }

        public Dictionary<Guid, IRelationalObject> Load(DataTable relationalData)
        {
            var objects = new Dictionary<Guid, IRelationalObject>();
            foreach (DataRow drFunctionalAreaPosition in relationalData.Rows)
            {
                FillDictionary(objects, drFunctionalAreaPosition);
            }

            return objects;
        }

        void FillDictionary(Dictionary<Guid, IRelationalObject> functionalAreasPositions, DataRow drFunctionalAreaPosition)
        {
            var guidFunctionalAreaPosition = UtilCommons.NullToGuid(drFunctionalAreaPosition["guidFunctionalAreaPosition"]);
            FunctionalAreaPositionRelational functionalAreaPosition;
            // Unlike the phase, fact and entity loaders, a repeated guid does not end the work for
            // that row. The existing object still goes on to FillFunctionalArea, so a later row
            // can supply the area that an earlier row lacked.
            if (functionalAreasPositions.ContainsKey(guidFunctionalAreaPosition))
            {
                functionalAreaPosition = (FunctionalAreaPositionRelational)functionalAreasPositions[guidFunctionalAreaPosition];
            }
            else
            {
                functionalAreaPosition = FillFunctionalAreaPositionRelationalProperties(drFunctionalAreaPosition);
                functionalAreasPositions.Add(guidFunctionalAreaPosition, functionalAreaPosition);
            }

            FillFunctionalArea(functionalAreaPosition, drFunctionalAreaPosition);
        }

        private FunctionalAreaPositionRelational FillFunctionalAreaPositionRelationalProperties(DataRow drFunctionalArea)
        {
            var functionalAreaPosition = new FunctionalAreaPositionRelational();
            _mapper.Map(drFunctionalArea, functionalAreaPosition);

            return functionalAreaPosition;
        }

        private void FillFunctionalArea(FunctionalAreaPositionRelational functionalAreaPosition, DataRow drFunctionalArea)
        {
            // A null idFunctionalArea means the row has no area. The area is set only once, from
            // the first row with a non-null id. For rows A(null), A(5), A(7), the position gets
            // its area data from the A(5) row, and the A(7) row changes nothing.
            if (!UtilCommons.IsNull(drFunctionalArea["idFunctionalArea"]))
            {
                var idFunctionalArea = Convert.ToInt32(drFunctionalArea["idFunctionalArea"]);
                var functionalArea = functionalAreaPosition.FunctionalArea;
                if (functionalArea == null)
                {
                    functionalArea = new FunctionalAreaRelational();
                    // The same row is mapped a second time, this time onto the area object, so the
                    // area's columns must be present in the position rows.
                    _mapper.Map(drFunctionalArea, functionalArea);
                    functionalAreaPosition.FunctionalArea = functionalArea;
                }
            }
        }
    }
}
