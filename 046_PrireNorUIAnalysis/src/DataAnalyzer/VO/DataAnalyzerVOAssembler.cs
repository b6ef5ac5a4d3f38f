/*
 * Builds the value objects that describe an analysis query from a DataTable and the query types
 * CMeasure, CDimension and CCube, and flattens a DataAnalyzerQueryInformation back into
 * dictionaries and lists. Measures become MeasureInfo entries with a column type and aggregation
 * functions. Dimensions become DimensionInfo, or DateDimensionInfo with the date range of a
 * DateTime column, plus a comma-joined filter string. A dimension that is not a column of the
 * table is looked up by display name in the query information DataAnalyzerFacade extracts from
 * that table. The class holds no instance state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using PrireNor.WFES.Query.GraphicAnalysis;
using PrireNor.UI.Analysis.ExceptionManagement;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using PrireNor.Defs;
using PrireNor.WFES.Query;

namespace PrireNor.UI.Analysis.DataAnalyzer.VO
{
    public class DataAnalyzerVOAssembler
    {
        private const string DIMENSION_FILTER_PREFIX = "h_dimensionfilter_";

        /// <summary>
        /// Keys are measure names and values function names; Dictionary.Add throws
        /// ArgumentException when one measure carries two functions or appears twice, so each
        /// measure can give only one pair.
        /// </summary>
        public Dictionary<string, string> GetMeasures(DataAnalyzerQueryInformation queryInformation)
        {
            Dictionary<string, string> measures = new Dictionary<string, string>();

            foreach (MeasureInfo info in queryInformation.Measures)
            {
                foreach (AggregationFunction function in info.Functions)
                {
                    measures.Add(info.Measure, function.ToString());
                }
            }

            return measures;
        }

        /// <summary>
        /// Only dimensions with a non-empty filter are included, keyed by dimension name; a
        /// repeated name makes Add throw.
        /// </summary>
        public Dictionary<string, string> GetDimensionFilters(DataAnalyzerQueryInformation queryInformation)
        {
            Dictionary<string, string> dimensions = new Dictionary<string, string>();

            foreach (DimensionInfo info in queryInformation.Dimensions)
            {
                if(!string.IsNullOrEmpty(info.DimensionFilter))
                {    
                    dimensions.Add( info.Dimension, info.DimensionFilter);
                }
            }

            return dimensions;
        }

        public List<string> GetDimensions(DataAnalyzerQueryInformation queryInformation)
        {
            List<string> dimensions = new List<string>();

            foreach (DimensionInfo info in queryInformation.Dimensions)
            {
                dimensions.Add(info.Dimension);
                                
            }

            return dimensions;
        }

        /// <summary>
        /// Starts from the column-based info of the string overload, then appends each aggregate's
        /// function in the order GetAggregates returns them.
        /// </summary>
        public MeasureInfo GetMeasureInfo(DataTable table, CMeasure measure)
        {
            MeasureInfo info = this.GetMeasureInfo(table, measure.ColumnName);

            foreach (CMeasureAggregate aggregate in measure.GetAggregates())
            {
                info.Functions.Add(aggregate.Function);
            }

            return info;
        }

        /// <summary>
        /// A measure that is not a column is still described, typed as Int32 with IsTableColumn
        /// false; otherwise it takes the column's DataType.
        /// </summary>
        public MeasureInfo GetMeasureInfo(DataTable table, string measure)
        {
            MeasureInfo info = new MeasureInfo();
            info.IsTableColumn = table.Columns.Contains(measure);

            if (info.IsTableColumn)
            {
                Type type = table.Columns[measure].DataType;
                info.DataType = type;
            }
            else
            {
                info.DataType = typeof(System.Int32);
            }

            DataAnalyzerUtil util = new DataAnalyzerUtil();
            info.Measure = measure;
            info.DisplayName = util.GetColumnDisplayName(table, measure);
            return info;
        }

        /// <summary>
        /// The dimension must name a column of the table, since the indexer gives null for an
        /// unknown name and reading DataType then fails. A DateTime column yields a
        /// DateDimensionInfo with its earliest and latest non-null dates.
        /// </summary>
        public DimensionInfo GetDimensionInfo(DataTable table, string dimension)
        {
            DimensionInfo dimensionInfo = null;
            DataColumn column = table.Columns[dimension];
            Type type = column.DataType;

            DataAnalyzerUtil util = new DataAnalyzerUtil();
            if (typeof(DateTime).Equals(type))
            {
                DateTime minDate = GetMinDate(table, dimension);
                DateTime maxDate = GetMaxDate(table, dimension);

                dimensionInfo = new DateDimensionInfo { MaxDate = maxDate, MinDate = minDate };
            }
            else
            {
                dimensionInfo = new DimensionInfo();
            }

            dimensionInfo.Dimension = dimension;
            dimensionInfo.DisplayName = util.GetColumnDisplayName(column);
            dimensionInfo.Type = type;
            return dimensionInfo;
        }

        /// <summary>
        /// Takes the first dimension of the extracted query information whose DisplayName contains
        /// the given text, case-sensitively, so "Date" matches "Start Date". With no match the
        /// result has only DisplayName set.
        /// </summary>
        public DimensionInfo GetDimensionInfoForCube(DataTable table, string dimension)
        {
            DataAnalyzerFacade facade = new DataAnalyzerFacade();
            DataAnalyzerQueryInformation queryInformation = facade.ExtractQueryInformation(table);
            DimensionInfo dimInfo = new DimensionInfo();
            dimInfo.DisplayName = dimension;
            

            int index = queryInformation.Dimensions.FindIndex((DimensionInfo dimensionsInfo) => { 
                return dimensionsInfo.DisplayName.Contains(dimension); 
            });

            if (index >= 0)
            {
                dimInfo = queryInformation.Dimensions[index];
            }          

            return dimInfo;
        }

        /// <summary>
        /// Filter values are joined with commas: values A and B build ",A,B", the leading comma is
        /// removed and DimensionFilter becomes "A,B". With no filters, DimensionFilter is left as
        /// it was, null for a new DimensionInfo.
        /// </summary>
        public DimensionInfo GetDimensionInfo(DataTable table, CDimension dimension)
        {
            DimensionInfo dimensionInfo = null;

            if (table.Columns.Contains(dimension.ColumnName))
            {
                dimensionInfo = this.GetDimensionInfo(table, dimension.ColumnName);
            }
            else
            {
                dimensionInfo = this.GetDimensionInfoForCube(table, dimension.ColumnName);
            }

            System.Collections.ArrayList filters = dimension.GetFilters();
            System.Text.StringBuilder filtersConverted = new System.Text.StringBuilder();

            foreach (CDimensionFilter filter in filters)
            {
                filtersConverted.AppendFormat(",{0}", filter.FilterValue);
            }
            
            if(filtersConverted.Length > 0)
            {
                if (filtersConverted.ToString().StartsWith(","))
                {
                    filtersConverted.Remove(0, 1);
                }    

                dimensionInfo.DimensionFilter = filtersConverted.ToString();
            }

            return dimensionInfo;
        }

        /// <summary>
        /// Walks the ascending view and returns the first non-null date; an empty table or one
        /// holding only nulls yields DateTime.Today.
        /// </summary>
        private DateTime GetMinDate(DataTable table, string sColumnName)
        {
            DataView dataView = new DataView(table);
            dataView.Sort = sColumnName + " asc";
            DateTime minDate = DateTime.Today;

            for (int i = 0; i < dataView.Count; i++)
            {
                if (dataView[i].Row[sColumnName] != DBNull.Value && dataView[i].Row[sColumnName] != null)
                {
                    minDate = (DateTime)dataView[i].Row[sColumnName];
                    break;
                }
            }

            return minDate;
        }

        public CubeInformation GetCubeInformation(CCube cube)
        {
            return new CubeInformation { IdCube = cube.IdCube, CubeName = cube.Name, CubeDescription = cube.Description};
        }

        /// <summary>
        /// Same walk as GetMinDate over a descending view, so the first non-null value is the
        /// latest date; Today is returned when there is none.
        /// </summary>
        private DateTime GetMaxDate(DataTable table, string sColumnName)
        {
            DataView dataView = new DataView(table);
            dataView.Sort = sColumnName + " desc";
            DateTime maxDate = DateTime.Today;

            for (int i = 0; i < dataView.Count; i++)
            {
                if (dataView[i].Row[sColumnName] != DBNull.Value && dataView[i].Row[sColumnName] != null)
                {
                    maxDate = (DateTime)dataView[i].Row[sColumnName];
                    break;
                }
            }

            return maxDate;            
        }
    }
}
