/*
 * Answers XML query requests for cases or entities. It validates the request against an embedded
 * schema, sets the thread's UI culture, resolves the caller's credential, and flattens the
 * request's XPaths, Internals and Parameters sections into a name/value collection of internal
 * keys. That collection, completed with defaults from the query form, drives a query facade whose
 * DataSet result becomes a response document with column definitions, rows, a copy of the request
 * parameters, and row and page counts. The steps share instance fields (the collection, page
 * number and size, credential, result dataset and response document), so they must run in the
 * order processQuery uses. Results the query has not paged are sliced here, and task rows are
 * filtered down to the cases actually written.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Globalization;
using System.Threading;
using System.Text;
using System.Collections.Generic;
using PrireNor.Defs;
using PrireNor.Defs.WFES;
using PrireNor.EntityManager;
using PrireNor.PAL.Util;
using PrireNor.SOA.ExceptionManagement;
using PrireNor.SOA.Logger;
using PrireNor.WFES.Query;
using PrireNor.WFES.Query.Facade;
using Prirenor.Trace;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using PrireNor.Authentication;
using Prirenor.Injection;
using PrireNor.Authentication.Service;
using PrireNor.SOA.WorkFlowManager;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.SOA.Query
{
    /// <summary>
    /// Holds per-request state. The public entry points run processQuery, which fills keyValueList,
    /// the page fields and the credential before the query runs. dataSetToXml, appendParametersNode
    /// and appendCountNode then read that state back to shape the response, so an instance carries
    /// one request at a time.
    /// </summary>
    public class CQueryXmlWrapper
    {
      	#region Private Attributes

        /// <summary>
        /// Flattened request parameters keyed by internal names. A key may hold several values
        /// (multi-selection), which the NameValueCollection indexer returns joined by commas.
        /// fillValueCollection adds to this same collection, so entries persist for the life of the
        /// instance.
        /// </summary>
        NameValueCollection keyValueList;
        CSOALogger soaLogger;
        /// <summary>
        /// Set by dataSetToXml; when true, the case table is emitted as ResponseTable instead of
        /// CaseTable.
        /// </summary>
        bool _isQueryEntities;
        /// <summary>
        /// Reset to an empty collection on every dataSetToXml call; buildColumnsNode adds a Path
        /// attribute only for columns found here.
        /// </summary>
        NameValueCollection columnsXPaths;
        /// <summary>
        /// buildBaseXML replaces its whole content through LoadXml, so each dataSetToXml call
        /// starts from a fresh skeleton.
        /// </summary>
        XmlDocument responseXML;
        /// <summary>
        /// Kept so appendParametersNode and ExecuteQuery can read the original request after the
        /// collection has been built.
        /// </summary>
        XmlDocument requestXML = new XmlDocument();
        /// <summary>
        /// The query result being rendered; the row and count helpers read this field rather than
        /// taking a parameter.
        /// </summary>
        DataSet dsQuery;
        /// <summary>
        /// Prefixes for the lower and upper bounds of a From/To range parameter; FillRankPart
        /// decides where in the key they are placed.
        /// </summary>
        string FROM = "FROM__";
        string TO = "TO__";
        /// <summary>
        /// Parameter names matched exactly and case-sensitively after name mapping; matching
        /// parameters are not stored in keyValueList. Culture is instead read straight from the XML
        /// by setCulture.
        /// </summary>
        string[] excludeValues = new string[] {
                "OrderBy",
                "Culture"
        };

        /// <summary>
        /// 1-based page requested, overwritten from the "pag" key by fillDefaultValues; it is used
        /// only to slice results that the query did not page itself.
        /// </summary>
        private int _pageNumber = 1;
        /// <summary>
        /// Rows per page, overwritten by fillDefaultValues from the PageSize parameter;
        /// appendCountNode divides row counts by it.
        /// </summary>
        private int _pageSize = 10;
        /// <summary>
        /// Filled by getUser and passed to the query facade, so getUser has to run before
        /// ExecuteQuery.
        /// </summary>
        private CCredential credential;

        /// <summary>
        /// Trace-backed logger for request, response and error entries, separate from soaLogger,
        /// which only the init/destroy pair touches.
        /// </summary>
        private readonly ISOALog _soaLogger;
        #endregion

        public CQueryXmlWrapper()
        {
            keyValueList = new NameValueCollection();
            responseXML = new XmlDocument();
            _soaLogger = new SOALogManager(TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa));
        }

        /// <summary>
        /// Returns either the query response or an error document built from the exception, so the
        /// exception never reaches the caller. Request and response are converted to strings for
        /// logging only when the matching trace is at Info level. The finally block undoes
        /// InitSOALogger even when processing fails.
        /// </summary>
        public XmlDocument QueryCases(XmlDocument xml)
        {
			try
			{
			        InitSOALogger();
				if(TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_Query_Request).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
				{
				        _soaLogger.WriteSpecificInfo("QueryManager", "Request", "QueryCases", _soaLogger.ConvertXMLToString(xml));
				}
                // In CASES mode, XPath parameters require an entity, disabled instances are shown,
                // and task rows may be attached for the returned cases.
                XmlDocument response = processQuery(xml, EQueryClass.CASES);
			    if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_Query_Response).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
			    {
			        _soaLogger.WriteSpecificInfo("QueryManager", "Response", "QueryCases", _soaLogger.ConvertXMLToString(response));
			    }

			    return response;
            }
            catch(Exception exception)
            {
                _soaLogger.WriteError("QueryManager", "QueryCases", exception.Message);
                return UtilServer.BuildErrorXml(exception);
            }
			finally
			{
				destroySOALogger();
			}

        }

        /// <summary>
        /// Executes the query entities.
        /// </summary>
        /// <param name="xml">The parameters definition xml.</param>
        /// <returns>Query results xml.</returns>
        public XmlDocument QueryEntities(XmlDocument xml)
        {
			try
			{
				InitSOALogger();
				if(TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_Query_Request).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
				{
				        _soaLogger.WriteSpecificInfo("QueryManager", "Request", "QueryEntities", _soaLogger.ConvertXMLToString(xml));
				}
                // In ENTITIES mode, the case table is named ResponseTable and, when no sort key is
                // given, results are ordered by id so that pages stay consistent.
                XmlDocument response = processQuery(xml, EQueryClass.ENTITIES);
			    if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_Query_Response).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
			    {
			        _soaLogger.WriteSpecificInfo("QueryManager", "Response", "QueryEntities", _soaLogger.ConvertXMLToString(response));
			    }
			    return response;
            }
			catch(Exception exception)
			{
                _soaLogger.WriteError("QueryManager", "QueryEntities", exception.Message);
                return UtilServer.BuildErrorXml(exception);
			}
			finally
			{
				destroySOALogger();
			}

        }
        #region Methods

        /// <summary>
        /// Process query.
        /// </summary>
        /// <param name="xml">The XML.</param>
        /// <param name="listType">The xml of type.</param>
        /// <returns>Xml result</returns>
        private XmlDocument processQuery(XmlDocument xml, EQueryClass listType)
        {
            // The order matters. Validation throws before any state changes. xmlToCollection must
            // precede fillDefaultValues, which reads and extends keyValueList and sets the page
            // fields. getUser must precede ExecuteQuery, which passes the credential. dataSetToXml
            // must precede the two append calls, which write into the document it builds and read
            // the dataset it stores.
            ValidateInputXml(xml);

            // Fill the globals for further request
            this.requestXML = xml;

            // Set Culture
            setCulture(xml);

            // get the user information
            getUser(xml);

            //Convert Xml to Collection
            xmlToCollection(xml);

            // FIll default values for Query Parameters
            fillDefaultValues(xml);

            //Executing and Filling the Output Data
            DataSet queryResult = ExecuteQuery(listType);
            // The returned document is the instance's responseXML field, which the next two calls
            // fill in further.
            XmlDocument response = dataSetToXml(queryResult, listType == EQueryClass.ENTITIES);
            appendParametersNode(response);
            appendCountNode(response, queryResult);
            return response;

        }

        /// <summary>
        /// Validates the input XML of the SOA query.
        /// </summary>
        /// <param name="xml">The xml.</param>
        private void ValidateInputXml(XmlDocument xml)
        {
            //Convert the queryXml to a memory stream to validate it
            XmlTextReader xmlreader = new XmlTextReader(new MemoryStream(UTF8Encoding.UTF8.GetBytes(xml.OuterXml)));
            // A null resolver keeps the reader from fetching any external DTD or entity that the
            // request references.
            xmlreader.XmlResolver = null;

            //Import schema Xsd
            String schema = PrireNor.SOA.Resources.Schemas.QuerySOA;
            // The schema text comes from an embedded resource and is parsed from its UTF-8 bytes;
            // with a null handler, errors in the schema itself throw here.
            XmlSchema myschema = XmlSchema.Read(new XmlTextReader(new MemoryStream(UTF8Encoding.UTF8.GetBytes(schema))), null);

            //Making the validator instance and loading schema into that (reader settings: Mono's
            //XmlValidatingReader finds no schema once its XmlResolver is null)
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.XmlResolver = null;
            settings.ValidationType = ValidationType.Schema;
            settings.Schemas.XmlResolver = null;
            settings.Schemas.Add(myschema);
            settings.ValidationEventHandler += new ValidationEventHandler(ValidationXmlXsdCallBack);
            // Wrapping the reader applies schema validation as nodes are read. The empty loop
            // below reads to the end so every node is checked, and the callback throws on the
            // first reported problem, which ends the loop.
            XmlReader myValidater = XmlReader.Create(xmlreader, settings);

            //Validating the query xsd
            while (myValidater.Read())
                ;
        }

        /// <summary>
        /// Callback process when validating the Xml input of the query
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Xml.Schema.ValidationEventArgs"/> instance containing the event data.</param>
        private void ValidationXmlXsdCallBack(object sender, ValidationEventArgs e)
        {
            //Generate the exception with the handler management
            throw new SOAException(BaseApplicationException.ENumberError.SOAExceptionQueryXmlDocumentIsNotCorrect, "", e.Exception, BaseApplicationException.EPrefix.SOA);
        }

        /// <summary>
        /// Converts the XML to a NameValue collection for internal use
        /// </summary>
        /// <param name="xml">Input xml</param>
        public void xmlToCollection(XmlDocument xml)
        {
            // Assigns back the same collection that fillValueCollection added to, so the result is
            // the existing keyValueList plus this request's entries.
            keyValueList = fillValueCollection(xml);
        }

        /// <summary>
        /// Read the metadata information in a dataset and Fill
        /// the output xml with Metadata, configuration parameters and result data
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="isQueryEntities"></param>
        /// <returns></returns>
        public XmlDocument dataSetToXml(DataSet ds, bool isQueryEntities)
        {
            // Stores the mode and the dataset in fields because the helper methods below read them
            // instead of taking parameters.
            _isQueryEntities = isQueryEntities;
            dsQuery = ds;
            columnsXPaths = new NameValueCollection();
            //Construct the base xml and the columns
            buildBaseXML();
            // buildBaseXML has just created the empty Tables element that this call appends to,
            // and generateRows later looks up the table elements created here, so the three calls
            // must stay in this order.
            buildColumnsNode();

            //Fill in the data
            generateRows();

            // This is the same XmlDocument instance as the responseXML field, so later calls on
            // this object keep editing it.
            return responseXML;
        }

        /// <summary>
        /// Add the root node for columns definition and add individual columns
        /// for each of the columns resulting from the Detai DataTable
        /// </summary>
        private void buildColumnsNode()
        {
            // A null or empty dataset leaves the response with an empty Tables element.
            if (dsQuery != null && dsQuery.Tables.Count > 0)
            {
                // Get the table element to attach the column element
                XmlNode tablesColumnNode = responseXML.SelectSingleNode("/PrireNorWSResponse/Results/Tables");

                //Prepare table name for entities
                String tableName = "CaseTable";
                // Only the case table's element name depends on the mode; the task table is always
                // TaskTable.
                if (_isQueryEntities)
                    tableName = "ResponseTable";

                // Create columns description for every table in results
                foreach (DataTable dtTable in dsQuery.Tables)
                {
                    // Tables with any other name are skipped entirely.
                    if (dtTable.TableName == "CASETABLE" || dtTable.TableName == "TASKTABLE")
                    {
                        //Make Table node		
                        XmlElement tableElement = responseXML.CreateElement(dtTable.TableName == "CASETABLE" ? tableName : "TaskTable");

                        // Add the description for the Case Table
                        if (dtTable.Columns.Count > 0)
                        {
                            // Add the "Columns" element into the root tree node
                            XmlElement columnsElement = responseXML.CreateElement("Columns");
                            // Make a column element and attributes for every metadata element on the Data Set
                            foreach (DataColumn dcCol in dtTable.Columns)
                            {
                                // creating the column node into the xml which will come back as a response
                                XmlElement columnElement = responseXML.CreateElement("Column");
                                XmlAttribute nameAttribute = responseXML.CreateAttribute("Name");
                                XmlAttribute displayName = responseXML.CreateAttribute("DisplayName");
                                XmlAttribute columnType = responseXML.CreateAttribute("Type");
                                // Example: a System.Int32 column gets Type "Integer", and a
                                // System.Decimal column gets "Decimal" through the fallback in
                                // toXmlType.
                                columnType.Value = toXmlType(dcCol.DataType.ToString());
                                nameAttribute.Value = dcCol.ColumnName;

                                displayName.Value = this.getColumnName(dcCol);

                                columnElement.Attributes.Append(nameAttribute);

                                columnElement.Attributes.Append(displayName);

                                // Get XPath attribute
                                string xPath = this.getColumnXPath(dcCol);
                                XmlAttribute xPathAttrib = responseXML.CreateAttribute("XPath");
                                // Columns without a usable ATTRIBPATH fall back to their own
                                // column name, so every Column definition carries an XPath.
                                if (xPath != string.Empty)
                                {
                                    xPathAttrib.Value = xPath;
                                }
                                else
                                {
                                    xPathAttrib.Value = dcCol.ColumnName;
                                }
                                columnElement.Attributes.Append(xPathAttrib);

                                // Get the xpath for list columns as they must be posted in the row attributes
                                if (columnsXPaths[dcCol.ColumnName] != null)
                                {
                                    XmlAttribute xpathsAttrib = responseXML.CreateAttribute("Path");
                                    xpathsAttrib.Value = columnsXPaths[dcCol.ColumnName];
                                    columnElement.Attributes.Append(xpathsAttrib);
                                }

                                // Append the storage type to the column node
                                columnElement.Attributes.Append(columnType);

                                // Append the current compumn node to the columns node
                                columnsElement.AppendChild(columnElement);
                            }

                            //Append columnsElement to the Table Element
                            tableElement.AppendChild(columnsElement);
                        }

                        //Append Table element to the table collection
                        tablesColumnNode.AppendChild(tableElement);
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves for xpath value for a single column
        /// </summary>
        private string getColumnXPath(DataColumn dcCol)
        {
            // IndexOf("I_") != 0 means the path does not begin with "I_". For example,
            // "Case.Amount" is returned, while "I_Date" or a missing property yields an empty
            // string.
            if (dcCol.ExtendedProperties.ContainsKey("ATTRIBPATH") && dcCol.ExtendedProperties["ATTRIBPATH"].ToString().IndexOf("I_") != 0)
            {
                return dcCol.ExtendedProperties["ATTRIBPATH"].ToString();
            }
            else
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Retrieves for column Name
        /// </summary>
        private string getColumnName(DataColumn dcCol)
        {
            // Header precedence, highest first: the localized name property, then COLUMNHEADER,
            // then a "ColHeader_" setting, then the raw column name. An empty COLUMNHEADER value
            // still falls through to the settings lookup.
            string columnName = string.Empty;
            if (dcCol.ExtendedProperties.ContainsKey("COLUMNHEADER"))
                columnName = dcCol.ExtendedProperties["COLUMNHEADER"].ToString();

            //Issue_77345
            //we have the option to send the Localized column name from the case of query
            if (dcCol.ExtendedProperties.ContainsKey(QueryConsts.LocalizedColumnNameProperty))
                columnName = dcCol.ExtendedProperties[QueryConsts.LocalizedColumnNameProperty].ToString();
            // If the column has not header get a default header
            if (columnName == string.Empty)
            {
                columnName = GetColumnCaption(dcCol.ColumnName);
            }

            return columnName;
        }

        /// <summary>
        /// Gets the column caption.
        /// </summary>
        /// <returns></returns>
        private string GetColumnCaption(string sColumnName)
        {
            //Check if there is a configuration for such column
            string sColumnCaption = CSettingsFactory.Settings["ColHeader_" + sColumnName];

            // Example: column "Amount" looks up "ColHeader_Amount". A missing setting falls back
            // to the column name, while an empty setting value is returned as it is.
            if (sColumnCaption == null)
                sColumnCaption = sColumnName;

            return sColumnCaption;
        }

        /// <summary>
        /// Reads the data set content and Writes the resulting data into the output xml variable
        /// calling the corresponding function to generate the output row nodes
        /// </summary>
        private void generateRows()
        {
            // Rows are written only into table elements already created by buildColumnsNode.
            if (dsQuery != null && dsQuery.Tables.Count > 0)
            {
                //Get the pointers to the rows nodes
                XmlNode tableNode = responseXML.SelectSingleNode("/PrireNorWSResponse/Results/Tables/*[1]");
                // The *[1] lookup above picks whichever table element buildColumnsNode appended
                // first; the task table is found by its fixed name.
                XmlNode taskTableNode = responseXML.SelectSingleNode("/PrireNorWSResponse/Results/Tables/TaskTable");

                //Creating the output rows based on the returned info
                if (dsQuery.Tables["CASETABLE"] != null)
                    addRowsToCaseTable(tableNode);
                // Case rows are written first because mapRowsElement collects the idCase values
                // that addRowsToTaskTable filters on; without case rows, no task Rows element is
                // added.
                if (dsQuery.Tables["TASKTABLE"] != null)
                    addRowsToTaskTable(taskTableNode);
            }
        }

        /// <summary>
        /// Adds all the rows inside the table information of the case table to the XML
        /// </summary>
        private void addRowsToCaseTable(XmlNode tableNode)
        {
            XmlElement rowsElement =
                responseXML.CreateElement("Rows");
            // A paged result is written whole, while a full result is cut down to the requested
            // page here.
            if (isPagedResult())
            {
                addPagedRowsToCaseTable(rowsElement);
            }
            else
            {
                addNonPagedRowsToCaseTable(rowsElement);
            }
            // The Rows element is attached even when it has no Row children.
            tableNode.AppendChild(rowsElement);
        }

        /// <summary>
        /// Indicates if the result is paged.
        /// </summary>
        private bool isPagedResult()
        {
            // A TotalRows extended property on the first table marks a result that the query
            // already cut to one page. Without it, the dataset holds every match and this class
            // slices it.
            return dsQuery.Tables.Count > 0 && dsQuery.Tables[0].ExtendedProperties.ContainsKey("TotalRows");
        }

        /// <summary>
        /// Every row of an already-paged result is written, and each Id is the row's own index
        /// starting at 0.
        /// </summary>
        private void addPagedRowsToCaseTable(XmlElement rowsElement)
        {
            for (int i = 0; i < dsQuery.Tables["CASETABLE"].Rows.Count; i++)
            {
                mapRowsElement(i, rowsElement);
            }
        }

        private void addNonPagedRowsToCaseTable(XmlElement rowsElement)
        {
            // Example: page 3 with page size 10 starts at row 20 and writes at most rows 20 to 29,
            // with Ids 0 to 9. With 25 rows it stops after row 24, and a page past the end writes
            // no rows.
            int start = _pageSize * (_pageNumber - 1);
            int idAttributeValue = 0;
            for (int i = start; i < dsQuery.Tables["CASETABLE"].Rows.Count && idAttributeValue < _pageSize; i++, idAttributeValue++)
            {
                mapRowsElement(i, rowsElement, idAttributeValue);
            }
        }

        /// <summary>
        /// An idAttributeValue of -1 means no slice offset was given, so the row index itself
        /// becomes the Id.
        /// </summary>
        private void mapRowsElement(int i, XmlElement rowsElement, int idAttributeValue = -1)
        {
            DataRow drRow = dsQuery.Tables["CASETABLE"].Rows[i];
            XmlElement xmlRowElement = responseXML.CreateElement("Row");
            XmlAttribute attribID = responseXML.CreateAttribute("Id");
            attribID.Value = idAttributeValue != -1 ? idAttributeValue.ToString() : i.ToString();
            xmlRowElement.Attributes.Append(attribID);
            // Adding columns to the Row attributes
            foreach (DataColumn dcCol in dsQuery.Tables["CASETABLE"].Columns)
            {
                // Make a column element and attributes for every metadata element on the Data Set
                XmlElement columnElement = responseXML.CreateElement("Column");
                XmlAttribute nameAttribute = responseXML.CreateAttribute("Name");
                if (dcCol.DataType == typeof(DateTime))
                {
                    //Get the values stored as UTC on the data base
                    string cell = drRow[dcCol.ColumnName].ToString();
                    // A null date cell converts to an empty string and leaves the Column element
                    // empty. Otherwise the cell is formatted and parsed back with the thread's
                    // current culture, which setCulture does not change, so both directions use
                    // the same format.
                    if (!string.IsNullOrEmpty(cell))
                    {
                        //Server converts UTC time to local time and Client (WS DotNet) converts local time to UTC time, doubling the offset time with which the server calculates,
                        //To avoid the double time conversion we use a format that doesn't handle the UTC time. In this way we have the same result that if we use DateTimeKind.Unspecified
                        columnElement.InnerText = System.Xml.XmlConvert.ToString(Convert.ToDateTime(cell),
                            XmlDateTimeSerializationMode.Unspecified);
                    }
                }
                else
                {
                    // Non-date values use their ToString form, and nulls become empty text.
                    columnElement.InnerText = drRow[dcCol.ColumnName].ToString();
                }
                nameAttribute.Value = dcCol.ColumnName;
                columnElement.Attributes.Append(nameAttribute);
                // Unlike the column definitions, rows carry an XPath attribute only when the
                // column has a usable ATTRIBPATH.
                string xPath = this.getColumnXPath(dcCol);
                if (xPath != string.Empty)
                {
                    XmlAttribute xPathAttrib = responseXML.CreateAttribute("XPath");
                    xPathAttrib.Value = xPath;
                    columnElement.Attributes.Append(xPathAttrib);
                }

                xmlRowElement.AppendChild(columnElement);
            }
            // Attaching new "Rows" node to the table node
            rowsElement.AppendChild(xmlRowElement);

            // Add candidate id to the case IDs
            if (dsQuery.Tables["CASETABLE"].Columns.Contains("idCase") && !idCases.Contains(drRow["idCase"].ToString()))
                idCases.Add(drRow["idCase"].ToString());
        }

        /// <summary>
        /// Distinct idCase values in first-seen order, filled by mapRowsElement and read by
        /// addRowsToTaskTable. Only case rows actually written, such as the current slice,
        /// contribute.
        /// </summary>
        private List<String> idCases = new List<string>();
        /// <summary>
        /// Filling the case Table related to the worklist Query
        /// When the query is for entities there is no call for this function
        /// </summary>
        private void addRowsToTaskTable(XmlNode tableNode)
        {
            // With no collected case ids, the task table gets no Rows element at all.
            if (idCases.Count > 0)
            {
                // Adding rows to the table node
                XmlElement rowsElement = responseXML.CreateElement("Rows");

                // Copying data from XPath table to the Tasks element

                //Create a string of all cases id's sperated by commas(because of a bug in the VM's that doesn't support reflections "Contains" in range functions) "
                string idCasesString = String.Join(",", idCases.ToArray());
                // Example: case ids 12 and 15 give the filter "idCase IN(12,15)". The values are
                // inserted unquoted, so numeric ids are expected, and setting RowFilter changes
                // the table's shared DefaultView.
                dsQuery.Tables["TASKTABLE"].DefaultView.RowFilter = String.Format("idCase IN({0})", idCasesString);
                DataView dvView = dsQuery.Tables["TASKTABLE"].DefaultView;

                // The view contains only task rows whose idCase matched a written case row.
                for (int i = 0; i < dvView.Count; i++)
                {
                    XmlElement xmlRowElement = responseXML.CreateElement("Row");
                    XmlAttribute attribID = responseXML.CreateAttribute("Id");
                    // Task row Ids restart at 0 and count filtered rows, not positions in the task
                    // table.
                    attribID.Value = i.ToString();
                    // Adding columns to the Row attributes
                    xmlRowElement.Attributes.Append(attribID);
                    foreach (DataColumn dcCol in dsQuery.Tables["TASKTABLE"].Columns)
                    {
                        // Make a column element and attributes for every metadata element on the Data Set
                        XmlElement columnElement = responseXML.CreateElement("Column");
                        XmlAttribute nameAttribute = responseXML.CreateAttribute("Name");

                        // Uses the same date handling as the case rows: empty values skip the
                        // conversion and are written as plain empty text.
                        if (dcCol.DataType == typeof(DateTime) && dvView[i][dcCol.ColumnName].ToString() != string.Empty)
                        {
                            columnElement.InnerText = System.Xml.XmlConvert.ToString(Convert.ToDateTime(dvView[i][dcCol.ColumnName].ToString()),
                            XmlDateTimeSerializationMode.Unspecified);
                        }
                        else
                        {
                            columnElement.InnerText = dvView[i][dcCol.ColumnName].ToString();
                        }

                        nameAttribute.Value = dcCol.ColumnName;
                        columnElement.Attributes.Append(nameAttribute);

                        xmlRowElement.AppendChild(columnElement);
                    }

                    // Attaching new "Rows" node to the table node
                    rowsElement.AppendChild(xmlRowElement);
                }
                // Append the results to node table
                tableNode.AppendChild(rowsElement);
            }
        }

        /// <summary>
        /// Constructs the base XML to store BPMS information.
        /// </summary>
        private void buildBaseXML()
        {
            // The skeleton holds empty RowsCount and PageCount nodes, which appendCountNode fills
            // later, and an empty Tables element for the column and row data.
            StringBuilder strXMLCreate = new StringBuilder();

            strXMLCreate.Append("<PrireNorWSResponse>");
            strXMLCreate.Append("<Results>");
            strXMLCreate.Append("<RowsCount/>");
            strXMLCreate.Append("<PageCount/>");
            strXMLCreate.Append("<Tables>");
            //Move case columns & rows info and task data to this point
            strXMLCreate.Append("</Tables>");
            strXMLCreate.Append("</Results>");
            strXMLCreate.Append("</PrireNorWSResponse>");

            // LoadXml discards any earlier content, so rows from a previous call on this instance
            // are not carried over.
            responseXML.LoadXml(strXMLCreate.ToString());
        }

        /// <summary>
        /// Converts the XML input into value collection
        /// </summary>
        /// <param name="xml">Input xml</param>
        /// <returns>The NameValueCollection containing the information defined on the XPaths</returns>
        private NameValueCollection fillValueCollection(XmlDocument xml)
        {
            // A missing section yields null, and parseParamName skips it.
            XmlNode nodeInternals = xml.SelectSingleNode("/PrireNorWSParam/QueryParams/Internals");
            XmlNode nodeXPaths = xml.SelectSingleNode("/PrireNorWSParam/QueryParams/XPaths");
            XmlNode nodeParams = xml.SelectSingleNode("/PrireNorWSParam/Parameters");

            // XPaths are keyed by their Path attribute, and Internals and Parameters by Name. A
            // key repeated across sections collects all its values under one key.
            parseParamName(nodeXPaths, "Path", paramType.Xpath);
            parseParamName(nodeInternals, "Name", paramType.Internal);
            parseParamName(nodeParams, "Name", paramType.Params);

            return keyValueList;
        }

        /// <summary>
        /// Selects how parameter names are mapped and which prefixes nodeAttribs uses for the
        /// include and sort flags.
        /// </summary>
        enum paramType
        {
            Internal,
            Xpath,
            Params
        };

        /// <summary>
        /// Adds all items in the node list to the Keyvalue collection with the param
        /// Editing the calues so it supports multiple selection of elements
        /// </summary>
        /// <param name="nod"></param>
        private void parseParamName(XmlNode nod, string name, paramType pType)
        {
            if (nod != null)
            {
                foreach (XmlNode innerNode in nod.ChildNodes)
                {
                    if (innerNode.NodeType != XmlNodeType.Comment &&
                        innerNode.NodeType != XmlNodeType.Whitespace)
                    {
                        // The mapped name is compared against excludeValues; for example, an
                        // "OrderBy" parameter is not stored.
                        string paramName = getInternalName(innerNode.Attributes[name], pType);

                        if (!exclude(paramName))
                        {
                            // Split always returns at least one element, so empty text gives a
                            // single empty value and reaches the empty-value branch below, while
                            // "a,b" gives two values.
                            string[] values = innerNode.InnerText.Split(',');

                            if (paramName.Length > 0)
                            {
                                // Dots become double underscores; for example, "Case.Amount" turns
                                // into "Case__Amount". This happens after the exclusion check,
                                // which therefore sees the original name.
                                paramName = paramName.Replace(".", "__");
                            }

                            // Approximate matching, ranges and business-key lookup apply only to
                            // single-valued nodes; a comma-separated list is always stored value
                            // by value.
                            if (values.Length == 1)
                            {
                                // Approx is honoured only for XPath entries. "true" in any case,
                                // or "1", stores the text under a key such as
                                // "APPROX__Case__Amount" instead of the plain key, and continue
                                // skips the trailing nodeAttribs call.
                                if (name == "Path" && innerNode.Attributes["Approx"] != null)
                                {
                                    if (innerNode.Attributes["Approx"].Value.ToUpper() == "TRUE" || innerNode.Attributes["Approx"].Value == "1")
                                    {
                                        keyValueList.Add(String.Format("APPROX__{0}", paramName), innerNode.InnerText);
                                        nodeAttribs(name, String.Format("APPROX__{0}", paramName), innerNode, pType);
                                        continue;
                                    }
                                }

                                // A first child that is an element marks a range. From and To each
                                // add one bound, either may be absent, and continue skips the
                                // plain value and the trailing nodeAttribs, since FillRankPart has
                                // already called it.
                                if (innerNode.HasChildNodes && innerNode.FirstChild.NodeType == XmlNodeType.Element)//Between patch
                                {
                                    XmlNode innerMinNode = innerNode.SelectSingleNode("From");
                                    XmlNode innerMaxNode = innerNode.SelectSingleNode("To");
                                    if (innerMinNode != null)
                                    {
                                        FillRankPart(name, pType, innerNode, paramName, innerMinNode, FROM);
                                    }
                                    if (innerMaxNode != null)
                                    {
                                        FillRankPart(name, pType, innerNode, paramName, innerMaxNode, TO);
                                    }
                                    continue;
                                }
                                else if (innerNode.InnerText.Length == 0)
                                {
                                    //If the value is empty then the associated key is not inserted.
                                    //In this section we can check if the key is a businessKey or a predefined value.
                                    //If it is a BusinessKey attribute, we change the value of the pair by the surrogate key when this exist.
                                    CheckForBusinessKey(innerNode, paramName);
                                }
                                else
                                {
                                    //If the value of the key is not empty then we just add the pair name-value
                                    keyValueList.Add(paramName, innerNode.InnerText);
                                }
                            }
                            else
                            {
                                foreach (string s in values)
                                {
                                    keyValueList.Add(paramName, s);
                                }
                            }
                            // Applies output and sort flags under the final key; this runs for
                            // empty, single and multi-valued nodes alike.
                            nodeAttribs(name, paramName, innerNode, pType);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keys starting with "I_" get the prefix inserted after "I_", so "I_Date" becomes
        /// "I_FROM__Date"; other keys get it in front, as in "FROM__Case__Amount". For "I_" keys,
        /// the flags are keyed by the prefix plus the raw attribute value rather than the mapped
        /// key.
        /// </summary>
        private void FillRankPart(string name, paramType pType, XmlNode node, string paramName, XmlNode rangeSideNode, string rankPart)
        {
            if (paramName.StartsWith("I_"))
            {
                keyValueList.Add(paramName.Insert(2, rankPart), rangeSideNode.InnerText);
                nodeAttribs(name, String.Format("{0}{1}", rankPart, node.Attributes[name].Value), node, pType);
            }
            else
            {
                keyValueList.Add(String.Format("{0}{1}", rankPart, paramName), rangeSideNode.InnerText);
                nodeAttribs(name, String.Format("{0}{1}", rankPart, paramName), node, pType);
            }
        }

        /// <summary>
        /// Only an empty node with a businessKey attribute is resolved; other empty nodes are left
        /// out of the collection. The Path attribute is split at its first dot, so
        /// "Customer.Address.City" gives entity "Customer" and path "Address.City", and the matches
        /// are stored as surrogate-key values under paramName.
        /// </summary>
        private void CheckForBusinessKey(XmlNode node, string paramName)
        {
            if (node.Attributes["businessKey"] != null)
            {
                // With the setting true, which is the default, zero or several matches throw. When
                // false, zero matches add "-1" and several matches add every surrogate key as a
                // multi-value.
                bool isForced = CSettingsFactory.GetBoolean("SOABusinessKeyEnforcement", true);      //Indicates if only unique relations can be found by businessKey or not.
                string businessKey = node.Attributes["businessKey"].Value;                           //businessKey value
                string xPathValue = node.Attributes["Path"].Value;                                   //xpath value to get surrogateKey new value
                string entityName = xPathValue.Substring(0, xPathValue.IndexOf("."));                //entity name
                string pathName = xPathValue.Substring(xPathValue.IndexOf(".") + 1);                 //path name
                CEntity entityMetadata = BACEntityManagerUtil.GetEMEntityXPath(CEntityManager.GetEntity(entityName), pathName);  //Entity metadata
                CEntity[] entityMatched = entityMetadata.GetEntityList("", "", businessKey, "");             //Rows matched (0, 1 or N values)

                // Exactly one match means its surrogate key stands in for the empty value.
                if (entityMatched.Length == 1)
                {
                    //Replace value
                    string surrogateKey = ((object)entityMatched[0].SurrogateKeyValue).ToString();
                    keyValueList.Add(paramName, surrogateKey);
                }
                else
                {
                    if (entityMatched.Length == 0)
                    {
                        if (isForced)
                        {
                            throwForceBKException(businessKey, entityMetadata);             //The correct relation based on the bussinessKey was not found
                        }
                        else
                        {
                            keyValueList.Add(paramName, "-1");
                        }
                    }
                    else if (entityMatched.Length > 1)        //The relation has more than one match
                    {
                        if (isForced)
                        {
                            //The correct relation based on the bussinessKey was not found because there is not unique on the business key that found more than once
                            throwForceBKException(businessKey, entityMetadata);
                        }
                        else
                        {
                            //Surrogate keys have been added as part of grid filtering
                            foreach(CEntity currentEntity in entityMatched)
                            {
                                keyValueList.Add(paramName, ((object)currentEntity.SurrogateKeyValue).ToString());
                            }
                        }
                    } 
                }
            }
        }

        /// <summary>
        /// The ApplicationException propagates out of processQuery, and QueryCases or QueryEntities
        /// turn it into an error document.
        /// </summary>
        private static void throwForceBKException(string businessKey, CEntity entityMetadata)
        {
            //construct error message
            string metaDataInfo = string.Format("Ent: {0} businessKey: {1}", entityMetadata.Name, businessKey, businessKey);
            string message = "Relation not found or found more than once. Check businessKey. " + metaDataInfo;
            throw new ApplicationException(message);
        }

        /// <summary>
        /// Reviews and sends to the keys list internal sorting
        /// and output definition values when the param is marked 
        /// such, this is done inside the Xml Definition in a partucular section
        /// of the input xml
        /// </summary>
        /// <param name="name"></param>
        /// <param name="paramName"></param>
        /// <param name="node"></param>
        private void nodeAttribs(string name, string paramName, XmlNode node, paramType pType)
        {
            //Setting the output variable for entity search include the corresponding XPath to include
            //in the output results of the query
            if (paramName.StartsWith(MagicFormDefs.pfxOutput))
            {
                // Keys that already start with the output prefix receive an additional "1" entry
                // under the same key.
                keyValueList.Add(paramName, "1");
            }
            if (node.Attributes["Include"] != null)
            {
                // "true" in any case, or "1", enables output. XPath entries take the output
                // prefix, Internal entries drop the internal prefix before taking the
                // internal-output prefix, and Parameters take the internal-output prefix directly.
                if (node.Attributes["Include"].Value.ToUpper() == "TRUE" || node.Attributes["Include"].Value == "1")
                {
                    if (pType == paramType.Xpath)
                    {
                        keyValueList.Add(MagicFormDefs.pfxOutput + paramName, "1");
                    }
                    else if (pType == paramType.Internal)
                    {
                        keyValueList.Add(MagicFormDefs.pfxInternalOutput + paramName.Replace(MagicFormDefs.pfxInternal, ""), "1");
                    }
                    else
                    {
                        keyValueList.Add(MagicFormDefs.pfxInternalOutput + paramName, "1");
                    }
                }
            }

            // Signals if the node has the Sort Attribute
            if (node.Attributes["Sort"] != null)
            {
                // Only "DESC" in any case sorts descending; every other Sort value, including an
                // empty one, sorts ascending. XPath entries use the sort prefix, and Internals and
                // Parameters use the internal sort prefix.
                if (node.Attributes["Sort"].Value.ToUpper() == "DESC")
                {
                    if (pType == paramType.Xpath)
                    {
                        keyValueList.Add(MagicFormDefs.pfxSort + paramName, MagicFormDefs.SortDescending);
                    }
                    else
                    {
                        keyValueList.Add(MagicFormDefs.pfxInternalSort + paramName, MagicFormDefs.SortDescending);
                    }
                }
                else
                {
                    if (pType == paramType.Xpath)
                    {
                        keyValueList.Add(MagicFormDefs.pfxSort + paramName, MagicFormDefs.SortAscending);
                    }
                    else
                    {
                        keyValueList.Add(MagicFormDefs.pfxInternalSort + paramName, MagicFormDefs.SortAscending);
                    }
                }
            }
        }

        /// <summary>
        /// Indicates when one key matches to the list of keys that indicate the exclusion of such key
        /// when copying the values to the collection
        /// </summary>
        /// <param name="paramName">The key to be checked</param>
        /// <returns>Flag indicating the presence of the key inside of the excluded keys list</returns>
        private bool exclude(string paramName)
        {
            // Does a linear scan over the excluded names using object Equals, so a match is exact
            // and case-sensitive.
            IEnumerator enumerat = excludeValues.GetEnumerator();
            while (enumerat.MoveNext())
            {
                if (enumerat.Current.Equals(paramName))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Converts and xml attribute containing an specific parameter identification into an internal api key
        /// </summary>
        /// <param name="xmlAttribute">Xml atribute name</param>
        /// <returns>The corresponding internal name key</returns>
        private string getInternalName(XmlAttribute xmlAttribute, paramType pType)
        {
            // Internals are always given the internal prefix and never remapped.
            if (pType == paramType.Internal)
            {
                return string.Format("{0}{1}", MagicFormDefs.pfxInternal, xmlAttribute.Value);
            }
            else
            {
                // For XPaths and Parameters, a few names map case-insensitively to fixed internal
                // keys. For example, "pagesize" becomes "h_pageSize", "IdEnt" or "IdEntity"
                // becomes "h_idEnt", and "Page" becomes "pag". Anything else, including XPath
                // paths, passes through unchanged.
                if (xmlAttribute.Value.ToUpper().Equals("IDQUERYFORM"))
                    return "h_idQueryForm";
                else if (xmlAttribute.Value.ToUpper().Equals("IDENT") || xmlAttribute.Value.ToUpper().Equals("IDENTITY"))
                    return "h_idEnt";
                else if (xmlAttribute.Value.ToUpper().Equals("PAGESIZE"))
                    return "h_pageSize";
                else if (xmlAttribute.Value.ToUpper().Equals("ALLAPPSSEARCH"))
                    return "h_AllAppsSearch";
                else if (xmlAttribute.Value.ToUpper().Equals("PAGE") || xmlAttribute.Value.ToUpper().Equals("PAGE"))
                    return "pag";
                else if (xmlAttribute.Value.ToUpper().Equals("NAMEENT"))
                    return "h_nameEnt";
                else
                    return xmlAttribute.Value;
            }
        }

        /// <summary>
        /// Transforms a CLR type into a XML Data type
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        private string toXmlType(string dataType)
        {
            // Matched against Type.ToString(), which is the full type name including its
            // namespace.
            switch (dataType)
            {
                case "System.Int64":
                    return "BigInt";
                case "System.Int32":
                    return "Integer";
                case "System.Int16":
                    return "SmallInt";
                case "System.DateTime":
                    return "DateTime";
                case "System.String":
                    return "String";
                default:
                    // The fallback drops the text up to the first dot, so "System.Decimal" gives
                    // "Decimal" and "System.Boolean" gives "Boolean"; a name without a dot is
                    // returned whole.
                    return dataType.Substring(dataType.IndexOf(".") + 1);
            }
        }

        /// <summary>
        /// Retrieves the corresponding setting from the configuration using as parameter the 
        /// Setting key and if the setting is not found returns the 
        /// defaultValue
        /// </summary>
        /// <param name="sKey">Setting key</param>
        /// <param name="sDefaultValue">Setting default value</param>
        /// <returns>the value from the configuration</returns>
        private string ReadAppSettings(string sKey, string sDefaultValue)
        {
            string sValue;
            sValue = CSettingsFactory.Settings[sKey];
            // UtilCommons.IsNull decides when the default applies instead of the configured value.
            if (UtilCommons.IsNull(sValue))
            {
                sValue = sDefaultValue;
            }
            return sValue;
        }

        /// <summary>
        /// Append to RowsCount and PageCount nodes the values corresponding to the amount of rows and 
        /// the amount of pages presented in the final information in the queried table
        /// </summary>
        /// <param name="response">XmlDocument containing the complete response from the search execution</param>
        /// <param name="dsQuery">The dataset containing the information obtained when executing the search</param>
        private void appendCountNode(XmlDocument response, DataSet dsQuery)
        {
            int RowsCount = 0;
            int TotalPages = 0;
            // isPagedResult reads the dsQuery field while the helpers read the parameter. Both are
            // the same dataset when called from processQuery, so dataSetToXml must have run first.
            if (isPagedResult())
            {
                appendCountNodeForPagedResults(dsQuery, ref RowsCount, ref TotalPages);
            }
            else
            {
                appendCountNodeForNonPagedResults(dsQuery, ref RowsCount, ref TotalPages);
            }

            // These nodes exist only because buildBaseXML created them in the response skeleton.
            response.SelectSingleNode("/PrireNorWSResponse/Results/RowsCount").InnerText = RowsCount.ToString();
            response.SelectSingleNode("/PrireNorWSResponse/Results/PageCount").InnerText = TotalPages.ToString();
        }

        private void appendCountNodeForNonPagedResults(DataSet dsQuery, ref int RowsCount, ref int TotalPages)
        {
            if (dsQuery.Tables.Count > 0)
            {
                // Counts every row of the first table before any slicing. For example, 25 rows
                // with page size 10 give 25/10 = 2, plus 1 for the remainder of 5, so 3 pages;
                // zero rows give 0 pages.
                RowsCount = dsQuery.Tables[0].Rows.Count;
                TotalPages = dsQuery.Tables[0].Rows.Count / _pageSize;
                if (dsQuery.Tables[0].Rows.Count % _pageSize > 0)
                {
                    TotalPages++;
                }
            }
        }

        private void appendCountNodeForPagedResults(DataSet dsQuery, ref int RowsCount, ref int TotalPages)
        {
            if (dsQuery.Tables.Count > 0 && dsQuery.Tables[0].ExtendedProperties.ContainsKey("TotalRows"))
            {
                // Uses the total reported by the query rather than the rows present. For example,
                // TotalRows 95 with page size 10 gives 9 full pages plus 1 for the remainder, so
                // 10 pages.
                RowsCount = Convert.ToInt32(dsQuery.Tables[0].ExtendedProperties["TotalRows"]);
                TotalPages = RowsCount / _pageSize;
                if (RowsCount % _pageSize > 0)
                {
                    TotalPages++;
                }
            }
        }

        /// <summary>
        /// Append Parameters node to the response.
        /// It copies the paramters of the request (orderBy, include Schema, formInstance, and so on)
        /// </summary>
        /// <param name="response">XML response</param>
        private void appendParametersNode(XmlDocument response)
        {
            // Reads the stored request, so processQuery must have set requestXML before this runs.
            XmlNode queryParameters = requestXML.SelectSingleNode("/PrireNorWSParam/Parameters");
            if (queryParameters != null)
            {
                // The copy has to be imported because a node from the request document cannot be
                // appended to the response document directly.
                XmlNode newQueryParameters = queryParameters.CloneNode(true);
                XmlNode responseNode = response.SelectSingleNode("/PrireNorWSResponse");
                responseNode.AppendChild(response.ImportNode(newQueryParameters, true));
            }
            else
            {
                // The public entry points turn this exception into an error document.
                throw new ApplicationException("XPath '/PrireNorWSParam/Parameters' not found in XML");
            }
        }

        /// <summary>
        /// Review the information available on the collection of values and sets the default values if some or all values
        /// required are not present 
        /// </summary>
        /// <param name="xmlDoc">The request xml</param>
        private void fillDefaultValues(XmlDocument xmlDoc)
        {
            // The page number comes from the "pag" key, which a Page parameter maps to, but the
            // page size is read straight from the Parameters XML rather than from keyValueList.
            // The query form below is loaded from the database at most once and shared by every
            // check that needs it.
            CQueryForm currentQueryFormVO = null;

            // Set default Page Number
            if (keyValueList["pag"] == null)
                keyValueList.Add("pag", "1");
            else
                _pageNumber = Convert.ToInt32(keyValueList["pag"]);

            //Set page size in a valid format
            if (xmlDoc.SelectSingleNode("/PrireNorWSParam/Parameters/Parameter[@Name='PageSize']") == null)
                _pageSize = 10;
            else
                _pageSize = Convert.ToInt32(xmlDoc.SelectSingleNode("/PrireNorWSParam/Parameters/Parameter[@Name='PageSize']").InnerText);

            // Get all process states
            if (keyValueList["I_ProcessState"] == null)
                keyValueList.Add("I_ProcessState", "ALL");

            // For a query that has no restriction on users, that is, a query meant to find cases
            // handled by all users, the admin is included as a criterion
            // to avoid having no cases found when no user rotation is provided.
            if (keyValueList["I_Users"] == null)
            {
                // The Query Form is Identified by pulling
                // information from the database
                if (keyValueList["h_idQueryForm"] != null)
                {
                    // A non-numeric query form id makes Convert.ToInt32 throw, which ends
                    // processing with an error document.
                    currentQueryFormVO = new CQueryForm(Convert.ToInt32(keyValueList["h_idQueryForm"]), 0);
                    if (currentQueryFormVO.SearchAllUsers)
                    {
                        // Only a form with SearchAllUsers set adds "ALL"; otherwise I_Users stays
                        // absent, and the searchAllUsers key is consulted only when there is no
                        // query form id.
                        keyValueList.Add("I_Users", "ALL");
                    }
                }
                else if (keyValueList["searchAllUsers"] != null && Convert.ToBoolean(keyValueList["searchAllUsers"]))
                {
                    // Convert.ToBoolean accepts "true" or "false" in any case, and other text
                    // throws.
                    keyValueList.Add("I_Users", "ALL");
                }
            }

            /*Search on multiple applications*/
            // Are We going to Search on all Application ? / Is this a propagated SearchForm ?
            if (keyValueList["h_AllAppsSearch"] == null && keyValueList["h_idQueryForm"] != null)
            {
                if (currentQueryFormVO == null)
                    currentQueryFormVO = new CQueryForm(Convert.ToInt32(keyValueList["h_idQueryForm"]), 0);

                // The flag is written as the string "true" or "false", and only when the request
                // gave none and a query form exists.
                if (currentQueryFormVO.AllAppsSearch)
                    keyValueList.Add("h_AllAppsSearch", "true");
                else
                    keyValueList.Add("h_AllAppsSearch", "false");
            }

            // If h_idEnt is not available, get the value from the Query form and
            // add it to the collection
            if (keyValueList["h_idEnt"] == null && keyValueList["h_idQueryForm"] != null)
            {
                if (currentQueryFormVO == null)
                    currentQueryFormVO = new CQueryForm(Convert.ToInt32(keyValueList["h_idQueryForm"]), 0);

                // An h_idEnt given in the request always takes precedence over the query form's
                // entity.
                keyValueList.Add("h_idEnt", currentQueryFormVO.idEnt.ToString());
            }
        }

        /// <summary>
        /// Executes the query.
        /// </summary>
        /// <returns>DataSet with query results</returns>
        private DataSet ExecuteQuery(EQueryClass listType)
        {
            BasicQueryDefinition queryDefinition;

            // When we pass the entity name instead of the id we convert it to the public name in order to find the entity (Query Forms Compatibility)
            if (keyValueList["h_idEnt"] == null && keyValueList["h_nameEnt"] != null)
            {
                try
                {
                    // The entity name is translated into its id so that later code only deals with
                    // h_idEnt; an unknown name becomes the generic "Entity not found." error.
                    CEntity entity = CEntityManager.GetEntity(keyValueList["h_nameEnt"].ToString());
                    // Set replaces any existing values rather than appending, leaving a single id.
                    keyValueList.Set("h_idEnt", entity.Id.ToString());
                }
                catch (CEntityManagerException)
                {
                    throw new ApplicationException("Entity not found.");
                }
            }

            // When XPaths are being used we need to know the entity and the corresponding process
            if (listType == EQueryClass.CASES && this.requestXML.SelectSingleNode("/PrireNorWSParam/QueryParams/XPaths") != null)
            {
                // XPath queries for cases need an entity id, given directly or resolved from the
                // name above.
                if (keyValueList["h_idEnt"] == null)
                {
                    throw new ApplicationException("The parameter idEnt or nameEnt is required when XPaths tag is being used.");
                }
                // If it came from Query forms the app guid should be added
                if (keyValueList["I_guidApplication"] == null)
                {
                    // When the process entity belongs to several applications, the request is
                    // rejected with a message listing each one as "Name -- guid".
                    CApplicationCollection applications = this.GetApplicationByProcessEntity(Convert.ToInt32(keyValueList["h_idEnt"].ToString()));
                    if (applications != null && applications.Items.Length > 1)
                    {
                        throw new ApplicationException("The entity that is being consulted has the following applications associated: " + this.EntityProcessInManyAppsException(applications));
                    }

                    keyValueList.Add("I_guidApplication", applications.Items[0].Guid.ToString());
                }
            }

            //execute query
            queryDefinition = new BasicQueryDefinition(this.keyValueList);

            // When it is a XML Query instance we show the disabled cases
            if (listType == EQueryClass.CASES)
            {
                // Case queries through this interface include disabled instances in their results.
                queryDefinition.Configuration.ShowDisabledInstances = true;
            }

            // In case of Entity query we need to force a OrderBy clause using the Id field, this way we will have consistent results.
            if (listType == EQueryClass.ENTITIES  && !SortSpecified(this.keyValueList))
            {
                // Sorting by "id" is added only when no key starts with "S_", which keeps entity
                // pages in a consistent order between requests.
                queryDefinition.AddSortByColumn("id", true);
            }

            // The facade receives the whole key collection, the credential from getUser and the
            // current culture; only the resulting DataSet is kept.
            QueryResultsHandler queryResults = ServiceLocator.GlobalLazyComponentForLegacyCode<IQueryFacade>.Service.ExecuteQuery(
                                                                        listType, queryDefinition, this.credential, CultureInformation.CurrentCulture());

            return queryResults.Data;
        }

        private CApplicationCollection GetApplicationByProcessEntity(int idEnt)
        {
            CWorkflowXmlWrapper wrapper = new CWorkflowXmlWrapper();

            return wrapper.GetApplicationByProcessEntity(idEnt);
        }

        private string EntityProcessInManyAppsException(CApplicationCollection applications)
        {
            string details = "";
            // Builds a comma-separated list such as "A -- g1, B -- g2" for the error message.
            foreach (CApplicationVO application in applications.Items)
            {
                if (!details.Equals(""))
                {
                    details += ", ";
                }
                details += application.DisplayName + " -- " + application.Guid;
            }

            return details;
        }

        private bool SortSpecified(NameValueCollection keyValueList)
        {
            // Scans the keys only; any key with the "S_" prefix counts as an explicit sort.
            IEnumerator enumerator = keyValueList.Keys.GetEnumerator();

            while (enumerator.MoveNext())
            {
                if (enumerator.Current.ToString().StartsWith("S_"))
                {
                    return true;
                }
            }

            return false;
        }

        private void getUser(XmlDocument xml)
        {
            // Defaults used when the request names no user or no domain.
            string userName = "admon";
            string domain = "domain";

            // Either spelling of each element is accepted. When both are present and non-empty,
            // the lowercase one wins because it is checked second, and empty elements keep the
            // previous value.
            if (xml.SelectSingleNode("/PrireNorWSParam/UserName") != null && xml.SelectSingleNode("/PrireNorWSParam/UserName").InnerText != string.Empty)
            {
                userName = xml.SelectSingleNode("/PrireNorWSParam/UserName").InnerText;
            }

            // Adding the new tag userName
            if (xml.SelectSingleNode("/PrireNorWSParam/userName") != null && xml.SelectSingleNode("/PrireNorWSParam/userName").InnerText != string.Empty)
            {
                userName = xml.SelectSingleNode("/PrireNorWSParam/userName").InnerText;
            }

            //if the guid is set then use it to get the domain
            if (xml.SelectSingleNode("/PrireNorWSParam/Domain") != null && xml.SelectSingleNode("/PrireNorWSParam/Domain").InnerText != string.Empty)
            {
                domain = xml.SelectSingleNode("/PrireNorWSParam/Domain").InnerText;
            }

            // Adding the new tag domain
            if (xml.SelectSingleNode("/PrireNorWSParam/domain") != null && xml.SelectSingleNode("/PrireNorWSParam/domain").InnerText != string.Empty)
            {
                domain = xml.SelectSingleNode("/PrireNorWSParam/domain").InnerText;
            }

            // A credential of another type is treated like a missing one, because the as cast
            // yields null.
            this.credential = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.LoadCredential(domain, userName) as CCredential;

            // Unknown users stop processing here, before any query runs.
            if (this.credential == null)
                throw new Exception("Invalid user information");
        }

        private void setCulture(XmlDocument xmlDoc)
        {
            //Check the culture from the request
            string culture = "en";
            // Defaults to "en", and CreateSpecificCulture turns a neutral name into a specific
            // culture, for example "en" into "en-US". Only the UI culture is changed here.
            if (xmlDoc.SelectSingleNode("/PrireNorWSParam/Parameters/Parameter[@Name='Culture']") != null)
            {
                culture = xmlDoc.SelectSingleNode("/PrireNorWSParam/Parameters/Parameter[@Name='Culture']").InnerText;
            }

            //Set system Culture to return properly formated data 
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture(culture);

            //Load the default values defined in appSettings for the dates.
            string GlobalCulture_ShortDatePattern = ReadAppSettings("GlobalCulture_ShortDatePattern", "");
            // Non-empty configured patterns override the chosen culture's date and time formats,
            // and empty settings leave them unchanged.
            if (GlobalCulture_ShortDatePattern != "")
            {
                Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortDatePattern = GlobalCulture_ShortDatePattern;
            }

            string GlobalCulture_ShortTimePattern = ReadAppSettings("GlobalCulture_ShortTimePattern", "");
            if (GlobalCulture_ShortTimePattern != "")
            {
                Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortTimePattern = GlobalCulture_ShortTimePattern;
            }

            string GlobalCulture_LongDatePattern = ReadAppSettings("GlobalCulture_LongDatePattern", "");
            if (GlobalCulture_LongDatePattern != "")
            {
                Thread.CurrentThread.CurrentUICulture.DateTimeFormat.LongDatePattern = GlobalCulture_LongDatePattern;
            }

        }

        /// <summary>
        /// Initializes the SOA logger which is to be used to record the xml request as well as the <br/>
        /// xml response inside the prirenor SOA_Log table
        /// </summary>
        private void InitSOALogger()
        {
            // Registers a per-operation cache before obtaining the logger; the entry points always
            // pair this with destroySOALogger in a finally block.
            PrireNor.Cache.CCacheManager.RegisterOperationCache();
            soaLogger = PrireNor.EntityManager.CSOALogger.getSOALogger();
            soaLogger.FlagSOA = 1;
        }

        /// <summary>
        /// Cleans up the SOA logger from the transaction cache.
        /// </summary>
        private void destroySOALogger()
        {
			// Unregisters the cache and removes the logger's two "SLOG" entries, keyed "1" and
			// "2", so nothing from this request stays behind.
			PrireNor.Cache.CCacheManager.UnregisterOperationCache();
            // Clear the logger variables from the transaction
			PrireNor.Cache.CCacheManager.OperationCache.Remove("SLOG", Convert.ToString(1));
			PrireNor.Cache.CCacheManager.OperationCache.Remove("SLOG", Convert.ToString(2));
        }

        #endregion
    }
}
