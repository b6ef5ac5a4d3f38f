/*
 * Bundles the stored query id, the cube details and the chosen dimensions and measures of one
 * analysis.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.UI.Analysis.DataAnalyzer.VO
{
    public class DataAnalyzerQueryInformation
    {
		private CubeInformation _cubeInfo;
		private Nullable<int> idStoredQuery;
		public Nullable<int> IdStoredQuery
		{
		  get { return idStoredQuery; }
		  set { idStoredQuery = value; }
		}
		

		public CubeInformation CubeInfo
        {
            set { _cubeInfo = value; }
            get { return _cubeInfo; }
        }

        public List<DimensionInfo> Dimensions
        {
            set { _dimensions = value; }
            get { return _dimensions; }
        }

        public List<MeasureInfo> Measures
        {
            set { _measures = value; }
            get { return _measures; }
        }


        /// <summary>
        /// Both lists start empty, so a new instance can be filled with Add without setting the
        /// properties; a setter may still replace them, even with null.
        /// </summary>
        private List<DimensionInfo> _dimensions = new List<DimensionInfo>();
        private List<MeasureInfo> _measures = new List<MeasureInfo>();
    }
}
