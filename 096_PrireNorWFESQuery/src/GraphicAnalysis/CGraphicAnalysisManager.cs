using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Specialized;
using PrireNor.Defs;
using PrireNor.Commons;
using PrireNor.WFES.Query.DA;

namespace PrireNor.WFES.Query.GraphicAnalysis
{
    /// <summary>
    /// This object manages a Graphic Analysis object.
    /// </summary>
    public class CGraphicAnalysisManager
    {
        /// <summary>
        /// All persistence goes through this one data-access object; the manager only builds the
        /// object graph and passes the generated ids down.
        /// </summary>
        CGraphicAnalysisManagerDA DA;

        public CGraphicAnalysisManager()
        {
            DA = new CGraphicAnalysisManagerDA();
        }

        /// <summary>
        /// Creates a cube object with its dimensions and measures.
        /// </summary>
        /// <param name="sCubeName">cube name.</param>
        /// <param name="sCubeDescription">cube description.</param>
        /// <param name="alSelectedDimensions">Arraylist with the selected dimensions (dimension names).</param>
        /// <param name="nvSelectedMeasures">
        /// Name value collection with the selected measures (name = measure name and value = aggregate).
        /// </param>
        /// <param name="htDimensionFilters">Hashtable: Key = dimension name; Value = list of values(separated by '$')</param>
        /// <returns>cube object with the basic information</returns>
        public CCube CreateCube(string sCubeName, string sCubeDescription, ArrayList alSelectedDimensions, NameValueCollection nvSelectedMeasures, Hashtable htDimensionFilters)
        {
            CCube cube = new CCube();
            cube.Name = sCubeName;
            cube.Description = sCubeDescription;

            // Capacities are only sizing hints; both lists are filled in the loops below in input
            // order.
            ArrayList dimensions = new ArrayList(alSelectedDimensions.Count);
            ArrayList measures = new ArrayList(nvSelectedMeasures.Count);

            //Get the dimensions
            foreach (string dimensionItem in alSelectedDimensions)
            {
                CDimension d = new CDimension();
                d.ColumnName = dimensionItem;
                dimensions.Add(d);

                //If the dimension has filters, extract each filter and associate with the dimension
                if (htDimensionFilters[dimensionItem] != null)
                {
                    // The filter string is split on '$', so "A$B" gives two filters; an empty
                    // segment such as in "A$$B" still becomes a filter with an empty value.
                    string[] sFilters = htDimensionFilters[dimensionItem].ToString().Split('$');
                    foreach (string sFilter in sFilters)
                    {
                        CDimensionFilter filter = new CDimensionFilter();
                        filter.FilterValue = sFilter;
                        d.AddFilters(filter);
                    }
                }
            }
            cube.SetDimensions(dimensions);

            //Get the Measures
            foreach (string measureKey in nvSelectedMeasures)
            {
                CMeasure measure = new CMeasure();
                measure.ColumnName = measureKey;
                measures.Add(measure);

                //Get the aggregates (a measure selected with no aggregate has none)
                string[] asFunctions = nvSelectedMeasures.GetValues(measureKey);
                foreach (string sFunction in (asFunctions != null ? asFunctions : new string[0]))
                {
                    CMeasureAggregate aggregate = new CMeasureAggregate();
                    // Any value that is not sum, avg, count, min or max throws here, before
                    // anything has been written to the database.
                    aggregate.Function = GetAggregateFunction(sFunction);
                    measure.AddAggregates(aggregate);
                }
            }
            cube.SetMeasures(measures);
            return cube;
        }
        /// <summary>
        /// Adds an existing Cube object.
        /// </summary>
        /// <param name="cube">cube object</param>
        /// <returns>cube object</returns>
        public CCube AddCube(CCube cube)
        {
            //Insert the cube into database
            int idCube = DA.AddCube(cube);
            cube.IdCube = idCube;

            //Insert the associated dimensions
            foreach (CDimension d in cube.GetDimensions())
            {
                AddDimension(d, idCube);
            }

            //Insert the associated measures
            foreach (CMeasure m in cube.GetMeasures())
            {
                AddMeasure(m, idCube);
            }

            return cube;
        }

        /// <summary>
        /// Adds a dimension and all of its filters if it has them.
        /// </summary>
        /// <param name="dimension">Dimension object.</param>
        /// <param name="idCube">Cube id to associate the dimension.</param>
        /// <returns>Dimension object.</returns>
        public CDimension AddDimension(CDimension dimension, int idCube)
        {
            //Insert the dimension
            int idDimension = DA.AddDimension(idCube, dimension.ColumnName);
            dimension.IdDimension = idDimension;

            //Add the dimension filters
            foreach (CDimensionFilter f in dimension.GetFilters())
            {
                AddDimensionFilter(f, idDimension);
            }
            return dimension;
        }
        /// <summary>
        /// Adds a measure and all of its Group functions.
        /// </summary>
        /// <param name="measure">Measure object.</param>
        /// <param name="idCube">Cube id to associate the measure.</param>
        /// <returns>Measure object.</returns>
        public CMeasure AddMeasure(CMeasure measure, int idCube)
        {
            //Insert the measure
            int idMeasure = DA.AddMeasure(idCube, measure.ColumnName);
            measure.IdMeasure = idMeasure;

            //Add the Measure aggregates
            foreach (CMeasureAggregate a in measure.GetAggregates())
            {
                AddMeasureAggregate(a, idMeasure);
            }

            return measure;
        }
        /// <summary>
        /// Adds a Dimension Filter.
        /// </summary>
        /// <param name="dimensionFilter">Dimension Filter object.</param>
        /// <param name="idDimension">Dimension id to associate the filter.</param>
        /// <returns>Dimension Filter object.</returns>
        public CDimensionFilter AddDimensionFilter(CDimensionFilter dimensionFilter, int idDimension)
        {
            dimensionFilter.IdDimensionFilter = DA.AddDimensionFilter(idDimension, dimensionFilter.FilterValue);
            return dimensionFilter;
        }
        /// <summary>
        /// Adds a Measure Aggregate.
        /// </summary>
        /// <param name="measureAggregate">Measure Aggregate object.</param>
        /// <param name="idMeasure">Measure id to associate the aggregate.</param>
        /// <returns>Measure Aggregate object.</returns>
        public CMeasureAggregate AddMeasureAggregate(CMeasureAggregate measureAggregate, int idMeasure)
        {
            // The aggregate is stored by its enum name, for example "avg", which is the same
            // spelling GetAggregateFunction accepts.
            measureAggregate.IdMeasureAggregate = DA.AddMeasureAggregate(idMeasure, measureAggregate.Function.ToString());
            return measureAggregate;
        }
        /// <summary>
        /// Gets a list of all cube ids associated with a Stored Query or Frankestein Query.
        /// </summary>
        /// <param name="idStoredQuery">Case id of the MetaData definition of the query</param>
        /// <param name="isFrankensteinQuery">Boolean parameter: if true then it's a Frankenstein Query, otherwise it's a StoredQuery</param>
        /// <returns>ArrayList with the cube ids.</returns>
        public ArrayList GetCubesIDs(int idStoredQuery, bool isFrankensteinQuery)
        {
            return DA.GetCubesIDs(idStoredQuery, isFrankensteinQuery);
        }
        /// <summary>
        /// Gets a list of all cubes associated with a Stored Query or Frankestein Query.
        /// </summary>
        /// <param name="idStoredQuery">Case id of the MetaData definition of the query</param>
        /// <param name="isFrankensteinQuery">Boolean parameter: if true then it's a Frankenstein Query, otherwise it's a StoredQuery</param>
        /// <returns>ArrayList with all the CCube objects.</returns>
        public ArrayList GetCubes(int idStoredQuery, bool isFrankensteinQuery)
        {
            return DA.GetCubes(idStoredQuery, isFrankensteinQuery);
        }
        /// <summary>
        /// Gets a cube definiton from database.
        /// </summary>
        /// <param name="idCube">Cube id</param>
        /// <returns>A CCube object with all the children loaded.</returns>
        public CCube GetCube(int idCube)
        {
            // A missing cube is reported as CubeNotFound, so callers never receive a null cube
            // from this method.
            CCube cube = DA.GetCube(idCube);

            if (cube == null)
            {
                throw new CGraphicAnalysisException(BaseApplicationException.ENumberError.CubeNotFound, string.Format("Cube not found for the Id:{0}", idCube));
            }

            ArrayList dimensions = GetDimensions(idCube);
            ArrayList measures = GetMeasures(idCube);
            cube.SetDimensions(dimensions);
            cube.SetMeasures(measures);
            // The id is set again from the argument so the returned cube carries the requested id.
            cube.IdCube = idCube;

            return cube;
        }
        /// <summary>
        /// Gets all the dimensions from a cube.
        /// </summary>
        /// <param name="idCube">Id Cube</param>
        /// <returns>ArrayList with each dimension found.</returns>
        public ArrayList GetDimensions(int idCube)
        {
            ArrayList dimensions = DA.GetDimensions(idCube);

            foreach (CDimension d in dimensions)
            {
                // One extra query runs per dimension to load its filters.
                d.SetFilters(GetDimensionFilters(d.IdDimension));
            }

            return dimensions;
        }
        /// <summary>
        /// Gets all the dimensions filters from a dimension.
        /// </summary>
        /// <param name="idDimension">Id Dimension</param>
        /// <returns>ArrayList with each dimension filter found.</returns>
        public ArrayList GetDimensionFilters(int idDimension)
        {
            return DA.GetDimensionFilters(idDimension);
        }
        /// <summary>
        /// Gets all the measures from a cube.
        /// </summary>
        /// <param name="idCube">Id Cube</param>
        /// <returns>ArrayList with each measures found.</returns>
        public ArrayList GetMeasures(int idCube)
        {
            ArrayList measures = DA.GetMeasures(idCube);

            foreach (CMeasure m in measures)
            {
                // One extra query runs per measure to load its aggregates.
                m.SetAggregates(GetMeasureAggregates(m.IdMeasure));
            }

            return measures;
        }
        /// <summary>
        /// Gets all the aggregates from a measure.
        /// </summary>
        /// <param name="idMeasure">Id Measure</param>
        /// <returns>ArrayList with each measure aggregate found.</returns>
        public ArrayList GetMeasureAggregates(int idMeasure)
        {
            return DA.GetMeasureAggregates(idMeasure);
        }
        /// <summary>
        /// Adds a Graphic Analysis setting for a Query.
        /// </summary>
        /// <param name="sCubeName">Cube Name.</param>
        /// <param name="sCubeDescription">Cube Description.</param>
        /// <param name="keyValuesList">List of parameters sent considering the Query model settings.</param>
        /// <param name="idStoredQuery">Stored Query Id for the relation.</param>
        /// <returns>Id Cube inserted.</returns>
        public int AddGraphicAnalysis(string sCubeName,
                                      string sCubeDescription,
                                      NameValueCollection keyValuesList,
                                      int idStoredQuery,
                                      bool isFrankensteinQuery)
        {
            // Filters are only read for dimensions that were actually selected, so dimensions must
            // be extracted before filters.
            ArrayList alSelectedDimensions = ExtractSelectedDimensions(keyValuesList);
            NameValueCollection nvSelectedMeasures = ExtractSelectedMeasures(keyValuesList); ;
            Hashtable htDimensionFilters = ExtractDimensionsFilters(alSelectedDimensions, keyValuesList);


            return AddGraphicAnalysis(sCubeName, sCubeDescription, alSelectedDimensions, nvSelectedMeasures, htDimensionFilters, idStoredQuery, isFrankensteinQuery);
        }
        /// <summary>
        /// Adds a Graphics Analysis association to a Query.
        /// </summary>
        /// <param name="sCubeName">Cube Name.</param>
        /// <param name="sCubeDescription">Cube Description.</param>
        /// <param name="alSelectedDimensions">Arraylist with the selected dimensions (dimension names)</param>
        /// <param name="nvSelectedMeasures">
        /// Name value collection with the selected measures (name = measure name and value = aggregate)</param>
        /// <param name="htDimensionFilters">Hashtable: Key = dimension name; Value = list of values(separated by '$')</param>
        /// <param name="idStoredQuery">Stored Query Id for the relation.</param>
        /// <returns>Id Cube inserted.</returns>
        public int AddGraphicAnalysis(string sCubeName,
                                      string sCubeDescription,
                                      ArrayList alSelectedDimensions,
                                      NameValueCollection nvSelectedMeasures,
                                      Hashtable htDimensionFilters,
                                      int idStoredQuery,
                                      bool isFrankensteinQuery)
        {
            //Create Cube
            CCube cube = CreateCube(sCubeName, sCubeDescription, alSelectedDimensions, nvSelectedMeasures, htDimensionFilters);

            //Set Stored Query Id
            if (isFrankensteinQuery)
            {
                cube.IdStoredQuery = idStoredQuery;
            }
            else //Stored Form Query
            {
                cube.IdStoredQueryForm = idStoredQuery;
            }

            //Save data
            cube = AddCube(cube);
            return cube.IdCube;
        }

        /// <summary>
        /// Sets the list of Dimensions found in the 'keyValuesList' collection.
        /// </summary>
        /// <param name="keyValuesList">Name/Value collection sent by Form.</param>
        public ArrayList ExtractSelectedDimensions(NameValueCollection keyValuesList)
        {
            ArrayList alDimensions = new ArrayList();

            //Check if the request has the Dimension property set
            foreach (string item in keyValuesList)
            {
                if (item.Equals("h_Dimensions"))
                {
                    // Only the first value of the key is read, and every ",," is collapsed to a
                    // single comma before the leading and trailing commas are trimmed.
                    string sDimensions = keyValuesList.GetValues(item)[0].Replace(",,", ",");

                    //If this request has somethNames to work
                    if (sDimensions.Length > 0)
                    {
                        //Remove double commas at the beginning and ending
                        if (sDimensions.StartsWith(","))
                            sDimensions = sDimensions.Substring(1);

                        if (sDimensions.EndsWith(","))
                            sDimensions = sDimensions.Remove(sDimensions.Length - 1, 1);

                        string[] asDimensions = sDimensions.Split(',');
                        foreach (string dimension in asDimensions)
                        {
                            if (dimension.Length > 0)
                            {
                                alDimensions.Add(dimension);
                            }
                        }

                        //Exit the foreach
                        break;
                    }
                }
            }
            return alDimensions;
        }

        /// <summary>
        /// Extract the values of the 'h_AggregateMeasures' parameter.
        /// Add the measures with aggregates (if any) and without aggregate(if it doesn't have).
        /// </summary>
        /// <param name="keyValuesList">Name/Value collection sent by Form.</param>
        /// For this method the values of a measure can be:
        ///    -- Measure name: 'sueldo' with no aggregates.
        ///    -- Measure name with factor: 'sueldo__1.70'
        ///    -- Measure name with aggregate: 'avg(sueldo)'
        ///    -- Measure name with aggregate and factor: 'avg(vr_proyecto)__50'
        public NameValueCollection ExtractSelectedMeasures(NameValueCollection keyValuesList)
        {
            NameValueCollection nvSelectedMeasures = new NameValueCollection();

            foreach (string item in keyValuesList)
            {
                // The key is matched without regard to case here, unlike "h_Dimensions" in
                // ExtractSelectedDimensions.
                if (item.ToLower().Equals("h_measures"))
                {
                    //Loop through the measure list
                    string[] sData = keyValuesList.GetValues(item);
                    foreach (string sDataItem in sData)
                    {
                        if (sDataItem.Length <= 0)
                            continue;

                        //Each item can have more than one measure (separated by commas)
                        string[] sMeasureArray = sDataItem.Split(',');
                        foreach (string sMeasure in sMeasureArray)
                        {
                            //There is no measure
                            if (sMeasure.Length == 0)
                                continue;

                            //Split the measure adding two times to identify when trhe measure has a selected factor (not by default)
                            //e.g.:  avg(sueldo__3) if the factor has 3.
                            //e.g. sum(vr_proyecto)__55

                            string[] sExtractedMeasure = sMeasure.Replace("__", "@").Split('@');

                            //e.g. avg(vr_proyecto)__55 is exploded in: avg(vr_proyecto) and 55
                            if (sExtractedMeasure.Length == 2)
                            {
                                // With a factor, for example "avg(vr_proyecto)__55", the factor is
                                // left out and the aggregate and column are read from "avg(vr_proyecto)".
                                string[] sMeasureParts = sExtractedMeasure[0].TrimEnd(')').Split('(');
                                if (sMeasureParts.Length == 2)
                                    nvSelectedMeasures.Add(sMeasureParts[1], sMeasureParts[0]);
                                else
                                    nvSelectedMeasures.Add(sMeasureParts[0], null);
                            }
                            //It's a measure with no aggregate, e.g. sueldo
                            else if (sExtractedMeasure.Length == 1)
                            {
                                //Remove the last character
                                string sMeasureColumn = sMeasure.Remove(sMeasure.Length - 1, 1);
                                sExtractedMeasure = sMeasureColumn.Split('(');

                                //It has the aggregate
                                if (sExtractedMeasure.Length == 2)
                                {
                                    //The first element is the aggregate
                                    nvSelectedMeasures.Add(sExtractedMeasure[1], sExtractedMeasure[0]);
                                }
                                //No aggregate
                                else
                                {
                                    //The whole item is the column name, e.g. sueldo
                                    nvSelectedMeasures.Add(sMeasure, null);
                                }
                            }
                        }
                    }
                }
            }

            return nvSelectedMeasures;
        }
        /// <summary>
        /// Gets a list of dimensions with the required filters.
        /// </summary>
        /// <param name="alSelectedDimensions">Selected dimensions</param>
        /// <param name="keyValuesList">Name/Values collection with all the parameters.</param>
        /// <returns>Hashtable with the dimension (key) and the filters (value Separated by '$')</returns>
        public Hashtable ExtractDimensionsFilters(ArrayList alSelectedDimensions, NameValueCollection keyValuesList)
        {
            Hashtable htDimensionFilters = new Hashtable();
            for (int i = 0; i < alSelectedDimensions.Count; i++)
            {
                string sDimension = alSelectedDimensions[i].ToString();

                // The filter key is "h_dimensionfilter_" followed by the dimension name; an empty
                // value counts the same as a missing one.
                if (keyValuesList["h_dimensionfilter_" + sDimension] != null)
                {
                    string sDimensionFilters = keyValuesList["h_dimensionfilter_" + sDimension];
                    if (sDimensionFilters.Length > 0)
                    {
                        // Hashtable.Add throws if a dimension name appears twice in the selected
                        // list and both copies have filters.
                        htDimensionFilters.Add(sDimension, sDimensionFilters);
                    }
                }
            }
            return htDimensionFilters;
        }
        /// <summary>
        ///  Return the corresponding aggregate function according with the function name.
        /// </summary>
        /// <param name="sFunction">Aggregate function name.</param>
        /// <returns>AggregationFunction</returns>
        public static AggregationFunction GetAggregateFunction(string sFunction)
        {
            // Matching ignores case, so "SUM" and "sum" both map to AggregationFunction.sum.
            switch (sFunction.ToLower())
            {
                case "sum":
                    return AggregationFunction.sum;
                case "avg":
                    return AggregationFunction.avg;
                case "count":
                    return AggregationFunction.count;
                case "min":
                    return AggregationFunction.min;
                case "max":
                    return AggregationFunction.max;
                default:
                    throw new CGraphicAnalysisException(BaseApplicationException.ENumberError.UnknownAggregateFunction, string.Format("Unknown aggregate function:{0}.",sFunction));
            }
        }
        /// <summary>
        /// Deletes all cube information and relations of the Stored Query (Frankenstein or not).
        /// </summary>
        /// <param name="idStoredQuery">Stored Query Id</param>
        /// <param name="isFrankensteinQuery">Boolean parameter: if true then it's a Frankenstein Query, otherwise it's a StoredQuery</param>
        public void DeleteCubes(int idStoredQuery, bool isFrankensteinQuery)
        {
            // The flag chooses which stored-query relation the delete applies to, the same way it
            // does in AddGraphicAnalysis.
            DA.DeleteCubes(idStoredQuery, isFrankensteinQuery);
        }
        /// <summary>
        /// Deletes all cube information.
        /// </summary>
        /// <param name="idCube">Cube Id</param>
        public void DeleteCube(int idCube)
        {
            DA.DeleteCube(idCube);
        }
        /// <summary>
        /// Gets the Case Path table definition.
        /// </summary>
        /// <returns>DatTable with the case path definition.</returns>
        public DataTable GetCasePathTable()
        {
            return DA.GetCasePathTable();
        }
        /// <summary>
        /// Gets the Case States table definition
        /// </summary>
        /// <returns>DatTable with the case states definition.</returns>
        public DataTable GetCaseStateTable()
        {
            return DA.GetCaseStateTable();
        }

    }
}
