#region Using Directives
using System;
using System.Collections;
using System.Data;

using PrireNor.Defs;
using Prirenor.DA.Defs;
using PrireNor.WFES.Query.GraphicAnalysis;
using PrireNor.WFES.Query.DA.Ods;
using Prirenor.DA;
using Prirenor.DA.AppTablesSchema;

#endregion

namespace PrireNor.WFES.Query.DA
{
    /// <summary>
    /// Class to handle the GraphicAnalysis database persistance
    /// </summary>
    public class CGraphicAnalysisManagerDA
    {
        #region Inserting

        /// <summary>
        /// Add a CUBE
        /// </summary>
        /// <param name="cube">The cube</param>
        /// <returns>The CUBE Id</returns>
        public int AddCube(CCube cube)
        {
            // Each insert opens and disposes its own provider, so a cube and its children are
            // written in separate calls and no transaction is shown spanning them.
            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                // Fill the dataWrapper
                dataProvider.AddParameter("@idStoredQuery", EDataType.Int, 4, cube.IdStoredQuery);
                // The name is sent with a declared size of 25 and is not cut here, unlike the
                // dimension column in AddDimension.
                dataProvider.AddParameter("@CubeName", EDataType.VarChar, 25, cube.Name);
                dataProvider.AddParameter("@CubeDescription", EDataType.VarChar, 255, cube.Description);
                dataProvider.AddParameter("@idStoredQueryForm", EDataType.Int, 4, cube.IdStoredQueryForm);

                // The four values bind by position to the "?" markers, so the AddParameter calls
                // above must stay in the same order as the column list.
                int idCube = dataProvider.RunInsertIdentity("INSERT INTO BAGACube " +
                    " ( idStoredQuery, CubeName, CubeDescription, idStoredQueryForm ) " +
                    "VALUES ( ?, ?, ?, ? )", new AppTableIdentity("BAGACube", "idCube"));

                // Check to see if the insert script was executed; if not then through an exception.
                if (idCube > 0)
                    return idCube;
                else
                {
                    // A cube belongs either to a stored query or to a stored query form, so the
                    // message reports whichever id is set; for example IdStoredQuery 0 and
                    // IdStoredQueryForm 14 gives "stored query:14".
                    int id = cube.IdStoredQuery > 0 ? cube.IdStoredQuery : cube.IdStoredQueryForm;
                    throw new CGraphicAnalysisException((BaseApplicationException.ENumberError)812,
                        string.Format("Could not add the cube for the stored query:{0}", id));
                }
            }
        }

        /// <summary>
        /// Add a Dimension for a specific cube
        /// </summary>
        /// <param name="idCube">The cube id</param>
        /// <param name="sDimensionColumn">The dimension column name</param>
        /// <returns>The dimension id</returns>
        public int AddDimension(int idCube, string sDimensionColumn)
        {
            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                // Fill the dataWrapper
                dataProvider.AddParameter("@idCube", EDataType.Int, 4, idCube);
                // Column names longer than 26 characters are cut to their first 26, so a
                // 30-character name is stored as characters 0 to 25. The declared size stays 40.
                if (sDimensionColumn.Length > 26)
                    dataProvider.AddParameter("@ColumnName", EDataType.VarChar, 40, sDimensionColumn.Substring(0, 26));
                else
                    dataProvider.AddParameter("@ColumnName", EDataType.VarChar, 40, sDimensionColumn);

                // The stored name may be the cut form, but the error message below shows the full
                // name that was passed in.
                int idDimension = dataProvider.RunInsertIdentity("INSERT INTO BAGADimension " +
                    " (  idCube, ColumnName ) " +
                    "VALUES ( ?, ? )", new AppTableIdentity("BAGADimension", "idDimension"));

                // Check to see if the insert script was executed; if not then through an exception.
                if (idDimension > 0)
                    return idDimension;
                else
                {
                    throw new CGraphicAnalysisException((BaseApplicationException.ENumberError)811,
                        string.Format("Could not add the dimension for the cube:{0}, and column:{1}", idCube, sDimensionColumn));
                }
            }
        }

        /// <summary>
        /// Add a dimension filter
        /// </summary>
        /// <param name="idDimension">Dimension Id</param>
        /// <param name="sFilterValue">Filter Value</param>
        /// <returns>Dimension Filter id</returns>
        public int AddDimensionFilter(int idDimension, string sFilterValue)
        {
            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                // Fill the dataWrapper
                dataProvider.AddParameter("@idDimension", EDataType.Int, 4, idDimension);
                // The filter value is sent as given with a declared size of 40, with no length
                // check here.
                dataProvider.AddParameter("@value", EDataType.VarChar, 40, sFilterValue);

                int idDimensionFilter = dataProvider.RunInsertIdentity("INSERT INTO BAGADimensionFilter" +
                    " ( idDimension, value )" +
                    " VALUES ( ?, ? )", new AppTableIdentity("BAGADimensionFilter", "idDimensionFilter"));

                // Check to see if the insert script was executed; if not then through an exception.
                if (idDimensionFilter > 0)
                    return idDimensionFilter;
                else
                {
                    throw new CGraphicAnalysisException((BaseApplicationException.ENumberError)810,
                        string.Format("Could not add the dimension filter  for the dimension:{0}, and value:{1}", idDimension, sFilterValue));
                }
            }
        }

        /// <summary>
        /// Add a measure for a specific cube
        /// </summary>
        /// <param name="idCube">CUbe ID</param>
        /// <param name="sMeasureColumn">The measure column name </param>
        /// <returns>The Measure Id</returns>
        public int AddMeasure(int idCube, string sMeasureColumn)
        {
            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                // Fill the dataWrapper
                dataProvider.AddParameter("@idCube", EDataType.Int, 4, idCube);
                // The measure column is not cut here, so a name longer than 26 characters is
                // stored differently from the same name used as a dimension.
                dataProvider.AddParameter("@ColumnName", EDataType.VarChar, 40, sMeasureColumn);

                int idMeasure = dataProvider.RunInsertIdentity("INSERT INTO BAGAMeasure" +
                    " ( idCube, ColumnName )" +
                    " VALUES  ( ?, ? )", new AppTableIdentity("BAGAMeasure", "idMeasure"));

                // Check to see if the insert script was executed; if not then through an exception.
                if (idMeasure > 0)
                    return idMeasure;
                else
                {
                    throw new CGraphicAnalysisException((BaseApplicationException.ENumberError)809,
                        string.Format("Could not add the measure for the cube:{0}, and column:{1}",
                        idCube, sMeasureColumn));
                }
            }
        }


        /// <summary>
        /// Add a measure aggregate for a specific measure
        /// </summary>
        /// <param name="idMeasure">Measure Id</param>
        /// <param name="sFunctionName">The aggregation function</param>
        /// <returns>Measure aggregate Id</returns>
        public int AddMeasureAggregate(int idMeasure, string sFunctionName)
        {
            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                // Fill the dataWrapper
                dataProvider.AddParameter("@idMeasure", EDataType.Int, 4, idMeasure);
                // The function name has a declared size of 10; when it is read back,
                // GetAggregateFunction turns it into the aggregate value.
                dataProvider.AddParameter("@sFunctionName", EDataType.VarChar, 10, sFunctionName);

                // The column here is sFunctionName, and GetMeasureAggregates reads the same column
                // name.
                int idMeasureAggregate = dataProvider.RunInsertIdentity("INSERT INTO BAGAMeasureAggregate" +
                    " ( idMeasure, sFunctionName )" +
                    " VALUES  ( ?, ? )", new AppTableIdentity("BAGAMeasureAggregate", "idMeasureAggregate"));

                // Check to see if the insert script was executed; if not then through an exception.
                if (idMeasureAggregate > 0)
                    return idMeasureAggregate;
                else
                {
                    throw new CGraphicAnalysisException((BaseApplicationException.ENumberError)808,
                        string.Format("Could not add the measure aggregate  for the measure:{0}, and function:{1}",
                        idMeasure, sFunctionName));
                }
            }
        }

        #endregion Inserting

        #region Getting Data
        /// <summary>
        /// Gets the the CUBEs of a specific StoredQuery
        /// </summary>
        /// <param name="idStoredQuery">The idStoredQuery</param>
        /// <param name="isFrankensteinQuery">true, if the id is from a Frankenstein StoredQuery</param>
        /// <returns>The Cubes</returns>
        public ArrayList GetCubesIDs(int idStoredQuery, bool isFrankensteinQuery)
        {
            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                string query = string.Empty;
                // The flag picks the foreign key: true matches idStoredQuery, false matches
                // idStoredQueryForm. The same id value is used for either column.
                if (isFrankensteinQuery)
                {
                    query = "SELECT idCube FROM BAGACube WHERE idStoredQuery = ?";
                    dataProvider.AddParameter("@idStoredQuery", EDataType.Int, 4, idStoredQuery);
                }
                else
                {
                    query = "SELECT idCube FROM BAGACube WHERE idStoredQueryForm = ?";
                    dataProvider.AddParameter("@idStoredQueryForm", EDataType.Int, 4, idStoredQuery);
                }
                // The result table is named "CubeID", and the lookup below must use the same name.
                DataSet dsIds = dataProvider.RunQuery(query, "CubeID");

                DataTable dtIds = dsIds.Tables["CubeID"];
                if (dtIds.Rows.Count > 0)
                {
                    ArrayList tcIds = new ArrayList();
                    foreach (DataRow row in dtIds.Rows)
                    {
                        tcIds.Add(Convert.ToInt32(row["idCube"]));
                    }
                    return tcIds;
                }

                // When nothing matches, an empty list is returned rather than null, so DeleteCubes
                // can loop over it without a check.
                return new ArrayList();
            }
        }

        /// <summary>
        /// Builds the Cube
        /// </summary>
        /// <param name="drCube">the datarow</param>
        /// <returns>Cube</returns>
        private CCube BuildCube(DataRow drCube)
        {
            CCube cube = new CCube();
            cube.IdCube = Convert.ToInt32(drCube["idCube"]);

            // The two stored query keys can be DBNull, and a null key leaves the property at its
            // default value.
            if (drCube["idStoredQuery"] != System.DBNull.Value)
                cube.IdStoredQuery = Convert.ToInt32(drCube["idStoredQuery"]);

            if (drCube["idStoredQueryForm"] != System.DBNull.Value)
                cube.IdStoredQueryForm = Convert.ToInt32(drCube["idStoredQueryForm"]);

            // The name and description are only copied when present; otherwise the CCube default
            // remains.
            if (drCube["CubeName"] != null && drCube["CubeName"] != System.DBNull.Value)
                cube.Name = drCube["CubeName"].ToString();

            if (drCube["CubeDescription"] != null && drCube["CubeDescription"] != System.DBNull.Value)
                cube.Description = drCube["CubeDescription"].ToString();

            return cube;
        }

        /// <summary>
        /// Get the CUBE for a specific identifier
        /// </summary>
        /// <param name="idCube">The CUBE id</param>
        /// <returns>The CUBE</returns>
        public CCube GetCube(int idCube)
        {
            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                dataProvider.AddParameter("@idCube", EDataType.Int, 4, idCube);
                DataSet dsCubes = dataProvider.RunQuery("SELECT idCube, CubeName, CubeDescription, idStoredQuery, idStoredQueryForm" +
                    " FROM BAGACube WHERE idCube = ?", "Cube");

                DataTable dtCube = dsCubes.Tables["Cube"];
                // Anything other than exactly one row throws, so a missing id raises error 807
                // instead of returning null.
                if (dtCube.Rows.Count == 1)
                {
                    return BuildCube(dtCube.Rows[0]);
                }
                throw new CGraphicAnalysisException((BaseApplicationException.ENumberError)807,
                    string.Format("Cube not found for the Id:{0}", idCube));
            }
        }

        /// <summary>
        /// Gets the the CUBEs of a specific StoredQuery
        /// </summary>
        /// <param name="idStoredQuery">The idStoredQuery or idStoredQueryForm</param>
        /// <param name="isFrankensteinQuery">True if it isfrankenstein query</param>
        /// <returns>The Cubes</returns>
        public ArrayList GetCubes(int idStoredQuery, bool isFrankensteinQuery)
        {
            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                string query = string.Empty;
                // This uses the same key choice as GetCubesIDs, and the two methods must stay in
                // step.
                if (isFrankensteinQuery)
                {
                    query = "SELECT idCube, CubeName, CubeDescription, idStoredQuery, idStoredQueryForm" +
                        " FROM BAGACube WHERE idStoredQuery = ?";
                    dataProvider.AddParameter("@idStoredQuery", EDataType.Int, 4, idStoredQuery);
                }
                else
                {
                    query = "SELECT idCube, CubeName, CubeDescription, idStoredQuery, idStoredQueryForm" +
                        " FROM BAGACube WHERE idStoredQueryForm = ?";
                    dataProvider.AddParameter("@idStoredQueryForm", EDataType.Int, 4, idStoredQuery);
                }
                DataSet dsCubes = dataProvider.RunQuery(query,
                    "Cube");

                DataTable dtCube = dsCubes.Tables["Cube"];
                if (dtCube.Rows.Count > 0)
                {
                    ArrayList tcCube = new ArrayList();
                    foreach (DataRow row in dtCube.Rows)
                    {
                        tcCube.Add(BuildCube(row));
                    }
                    return tcCube;
                }

                return new ArrayList();
            }
        }

        /// <summary>
        /// Get the Dimensions
        /// </summary>
        /// <param name="idCube">The CUBE id</param>
        /// <returns>Array with the dimensions</returns>
        public ArrayList GetDimensions(int idCube)
        {
            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                dataProvider.AddParameter("@idCube", EDataType.Int, 4, idCube);
                // The dimensions are ordered by id, which is insertion order, so callers get them
                // in the order they were added.
                DataSet dsDimensions = dataProvider.RunQuery("SELECT idDimension, ColumnName" +
                    " FROM BAGADimension WHERE idCube = ? ORDER BY IDDIMENSION", "Dimension");

                DataTable dtDimension = dsDimensions.Tables["Dimension"];
                if (dtDimension.Rows.Count > 0)
                {
                    ArrayList tcDimension = new ArrayList();
                    foreach (DataRow row in dtDimension.Rows)
                    {
                        CDimension cDimension = new CDimension();
                        cDimension.IdDimension = Convert.ToInt32(row["idDimension"]);
                        cDimension.ColumnName = row["ColumnName"].ToString();
                        tcDimension.Add(cDimension);
                    }
                    return tcDimension;
                }

                return new ArrayList();
            }
        }

        /// <summary>
        /// Get the Measures
        /// </summary>
        /// <param name="idCube">The CUBE id</param>
        /// <returns>Array with the Measures</returns>
        public ArrayList GetMeasures(int idCube)
        {
            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                dataProvider.AddParameter("@idCube", EDataType.Int, 4, idCube);
                // No ORDER BY is given here, so the order of the measures is left to the database.
                DataSet dsMeasures = dataProvider.RunQuery("SELECT idMeasure, ColumnName" +
                    " FROM BAGAMeasure WHERE idCube = ?", "Measure");

                DataTable dtMeasure = dsMeasures.Tables["Measure"];
                if (dtMeasure.Rows.Count > 0)
                {
                    ArrayList tcMeasure = new ArrayList();
                    foreach (DataRow row in dtMeasure.Rows)
                    {
                        CMeasure cMeasure = new CMeasure();
                        cMeasure.IdMeasure = Convert.ToInt32(row["idMeasure"]);
                        cMeasure.ColumnName = row["ColumnName"].ToString();
                        tcMeasure.Add(cMeasure);
                    }
                    return tcMeasure;
                }

                return new ArrayList();
            }
        }

        /// <summary>
        /// Get Dimension filters
        /// </summary>
        /// <param name="idDimension">The dimension id</param>
        /// <returns>Array with the filters</returns>
        public ArrayList GetDimensionFilters(int idDimension)
        {
            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                dataProvider.AddParameter("@idDimension", EDataType.Int, 4, idDimension);
                DataSet dsDimensionFilters = dataProvider.RunQuery("SELECT idDimensionFilter, value" +
                    " FROM BAGADimensionFilter WHERE idDimension = ?", "DimensionFilter");

                DataTable dtDimensionFilter = dsDimensionFilters.Tables["DimensionFilter"];
                if (dtDimensionFilter.Rows.Count > 0)
                {
                    ArrayList tcDimensionFilter = new ArrayList();
                    foreach (DataRow row in dtDimensionFilter.Rows)
                    {
                        CDimensionFilter cDimensionFilter = new CDimensionFilter();
                        cDimensionFilter.IdDimensionFilter = Convert.ToInt32(row["idDimensionFilter"]);
                        cDimensionFilter.FilterValue = row["value"].ToString();
                        tcDimensionFilter.Add(cDimensionFilter);
                    }
                    return tcDimensionFilter;
                }

                return new ArrayList();
            }
        }

        /// <summary>
        /// Gets the  Measure aggregates 
        /// </summary>
        /// <param name="idMeasure">The measure Id</param>
        /// <returns>Array with the measure aggregate</returns>
        public ArrayList GetMeasureAggregates(int idMeasure)
        {
            // This read goes through the ODS data provider, while the other cube reads use
            // UtilServer.CreateDataProvider.
            using (IOdsDataProvider dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Data, CConfiguration.DefaultConfiguration))
            {
                dataProvider.AddParameter("@idMeasure", EDataType.Int, 4, idMeasure);
                DataSet dsMeasureAggregate = dataProvider.RunQuery("SELECT idMeasureAggregate, sFunctionName" +
                    " FROM BAGAMeasureAggregate WHERE idMeasure = ?", "MeasureAggregate");

                DataTable dtMeasureAggregate = dsMeasureAggregate.Tables["MeasureAggregate"];
                if (dtMeasureAggregate.Rows.Count > 0)
                {
                    ArrayList tcMeasureAggregate = new ArrayList();
                    foreach (DataRow row in dtMeasureAggregate.Rows)
                    {
                        CMeasureAggregate cMeasureAggregate = new CMeasureAggregate();
                        cMeasureAggregate.IdMeasureAggregate = Convert.ToInt32(row["idMeasureAggregate"]);
                        // The stored text is mapped back through GetAggregateFunction, so the
                        // names written by AddMeasureAggregate must be ones it accepts.
                        cMeasureAggregate.Function = CGraphicAnalysisManager.GetAggregateFunction(row["sFunctionName"].ToString());
                        tcMeasureAggregate.Add(cMeasureAggregate);
                    }
                    return tcMeasureAggregate;
                }

                return new ArrayList();
            }
        }

        /// <summary>
        /// Gets the table called case path
        /// </summary>
        /// <returns>The result datatable</returns>
        public DataTable GetCasePathTable()
        {
            // This returns every case path row with no filter, and the table is read through the
            // ODS provider.
            using (IOdsDataProvider dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Data, CConfiguration.DefaultConfiguration))
            {
                DataSet dsCasePath = dataProvider.RunQuery("SELECT idCasePath, PathName," +
                    " PathDisplayName, PathDescription, idWorkflow FROM CASEPATH", "CASEPATH");

                // The DataTable is returned after the provider is disposed; it stays usable
                // because the DataSet has already been filled.
                return dsCasePath.Tables["CASEPATH"];
            }
        }

        /// <summary>
        /// Gets the table called case state
        /// </summary>
        /// <returns>The result datatable</returns>
        public DataTable GetCaseStateTable()
        {
            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                DataSet dsCaseState = dataProvider.RunQuery("SELECT idCaseState, csName FROM CASESTATE", "CASESTATE");

                return dsCaseState.Tables["CASESTATE"];
            }
        }

        #endregion Getting Data


        #region Deleting Data

        /// <summary>
        /// Delete the cubes for the stored query
        /// and all the realted structure
        /// </summary>
        /// <param name="idStoredQuery">The idStoredQuery or the idStoredQueryForm</param>
        /// <param name="isFrankensteinQuery">true, if the id is from a Frankenstein StoredQuery</param>
        public void DeleteCubes(int idStoredQuery, bool isFrankensteinQuery)
        {
            // All ids are read first and each cube is then deleted on its own. A failure partway
            // leaves the earlier cubes deleted.
            ArrayList aCubeIds = GetCubesIDs(idStoredQuery, isFrankensteinQuery);
            foreach (int idCube in aCubeIds)
            {
                // Each cube is deleted children first, then the cube row itself.
                DeleteCube(idCube);
            }
        }

        /// <summary>
        /// Delete the cube for the id
        /// also delete the dimentions and measures
        /// </summary>
        /// <param name="idCube">The Cube</param>
        public void DeleteCube(int idCube)
        {
            // Delete the dimentions
            DeleteDimensions(idCube);

            // Delete the measures
            DeleteMeasures(idCube);

            // Delete the CUBE
            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                // This runs only after DeleteDimensions and DeleteMeasures, so no dimension or
                // measure row still points to this cube when it is removed.
                dataProvider.AddParameter("@idCube", EDataType.Int, 4, idCube);
                // The statement uses the form "DELETE table WHERE ..." without FROM.
                dataProvider.RunQuery("DELETE BAGACUBE WHERE idCube = ?");
            }
        }

        /// <summary>
        /// Delete the dimensions for the cube
        /// also delete the filters
        /// </summary>
        /// <param name="idCube">The Cube</param>
        public void DeleteDimensions(int idCube)
        {
            // Get the dimensions and delete each one
            ArrayList dimensions = GetDimensions(idCube);
            // Each dimension is deleted with its filters before the next one is read.
            foreach (CDimension dimension in dimensions)
            {
                DeleteDimension(dimension.IdDimension);
            }
        }

        /// <summary>
        /// Delete the dimension with id
        /// </summary>
        /// <param name="idDimension">The dimension id</param>
        public void DeleteDimension(int idDimension)
        {
            // Delete de dimension filters
            DeleteDimensionFilters(idDimension);

            // Delete the dimension
            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                dataProvider.AddParameter("@idDimension", EDataType.Int, 4, idDimension);
                // The filters are removed first by DeleteDimensionFilters, so no filter row still
                // points to this dimension.
                dataProvider.RunQuery("DELETE BAGADIMENSION WHERE idDimension = ?");
            }
        }

        /// <summary>
        /// Delete the measures for the cube
        /// </summary>
        /// <param name="idCube">The Cube</param>
        public void DeleteMeasures(int idCube)
        {
            // Get the Measurest and delete each one
            ArrayList measures = GetMeasures(idCube);
            foreach (CMeasure measure in measures)
            {
                DeleteMeasure(measure.IdMeasure);
            }
        }

        /// <summary>
        /// Delete the Measure with the id
        /// </summary>
        /// <param name="idMeasure">THe id of Measure</param>
        public void DeleteMeasure(int idMeasure)
        {
            // Delete the measure aggregates
            DeleteMeasureAggregates(idMeasure);

            // Delete the measure
            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                dataProvider.AddParameter("@idMeasure", EDataType.Int, 4, idMeasure);
                // The aggregates are removed first, so no aggregate row still points to this
                // measure.
                dataProvider.RunQuery("DELETE BAGAMEASURE WHERE idMeasure = ?");
            }
        }

        /// <summary>
        /// Delete the Measure Aggregates
        /// </summary>
        /// <param name="idMeasure">The Measure Id</param>
        public void DeleteMeasureAggregates(int idMeasure)
        {
            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                dataProvider.AddParameter("@idMeasure", EDataType.Int, 4, idMeasure);
                // This deletes every aggregate of the measure in one statement.
                dataProvider.RunQuery("DELETE BAGAMEASUREAGGREGATE WHERE idMeasure = ?");
            }
        }

        /// <summary>
        /// Delete the filters for the dimension
        /// </summary>
        /// <param name="idDimension">The dimension id</param>
        public void DeleteDimensionFilters(int idDimension)
        {
            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                dataProvider.AddParameter("@idDimension", EDataType.Int, 4, idDimension);
                // This deletes every filter of the dimension in one statement.
                dataProvider.RunQuery("DELETE BAGADIMENSIONFILTER WHERE idDimension = ?");
            }
        }

        #endregion Delete Data
    }
}
