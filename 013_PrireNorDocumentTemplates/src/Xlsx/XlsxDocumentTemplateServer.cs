using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Aspose.Cells;
using Aspose.Cells.Tables;
using Prirenor.MD.BusinessLogic.DocumentTemplates.Xlsx;
using Prirenor.MD.BusinessLogic.DocumentTemplates;
using System.Threading;
using System.IO;

namespace PrireNor.DocumentTemplates.Xlsx
{
    /// <summary>
    /// This class gives to us all the needed methods to create a new document from a xlsx template (in the server side)
    /// </summary>
    public class XlsxDocumentTemplateServer : XlsxDocumentTemplate, IDocumentTemplateServer
    {
        private List<NamedTag> _workbookTags;

        /// <summary>
        /// Create a new XlsxDocumentTemplateServer instance
        /// </summary>
        public XlsxDocumentTemplateServer()
            : base()
        {
            _workbookTags = new List<NamedTag>();
        }

        /// <summary>
        /// Replace all the tags in the template with its corresponding values.
        /// </summary>
        /// <param name="tagWithValues">Key: represent the tag that need to be replaced,  Value: represent the new value</param>
        /// <returns>The new document.</returns>
        public IDocument ReplaceTags(Dictionary<ITag, IValue> tagWithValues)
        {
            IfNotLoadRaiseException();
            Prirenor.MD.BusinessLogic.DocumentTemplates.Xlsx.XlsxDocument.IfNullRaiseException(tagWithValues);
            // Runs before cloning, so that the incoming tags get back the sheet and cell
            // properties found in the template.
            PrepareDocument(tagWithValues);
            Workbook documentWorkbook = Clone();
            ReplaceSimpleTags(documentWorkbook, tagWithValues);
            ReplaceTabledTags(documentWorkbook, tagWithValues);
            // Formulas are recalculated after every placeholder and table has been filled, so they
            // see the final values.
            documentWorkbook.CalculateFormula();

            XlsxDocument newDocument = new Prirenor.MD.BusinessLogic.DocumentTemplates.Xlsx.XlsxDocument();
            newDocument.Load(documentWorkbook);
            return newDocument;
        }

        /// <summary>
        /// Name of the document
        /// </summary>
        public string TemplateName { get; set; }

        /// <summary>
        /// Clone a workbook values
        /// </summary>
        /// <returns>Cloned values</returns>
        private Workbook Clone()
        {
            // The lock makes saving the template one call at a time. Each call writes to a new
            // file name, so the template is never changed.
            lock (this)
            {               
                //Saving in temporal file (a workaround because we can't access values in Workbook class directly).
                string tempSourceFile = string.Format("{0}{1}.xlsx", Path.GetTempPath(), Guid.NewGuid().ToString());

                _document.Save(tempSourceFile);// Save temp file in to server.

                try
                {
                    return new Workbook(tempSourceFile);
                }
                finally
                {
                    File.Delete(tempSourceFile);
                }
            }
        }

        private void PrepareDocument(Dictionary<ITag, IValue> tagWithValues)
        {
            //The first time we need to save all the tags, to compare the properties with the next change
            if (_workbookTags.Count == 0)
            {
                ITag[] tags = this.FindTags();
                foreach (var tag in tags)
                {
                    _workbookTags.Add(tag as NamedTag);
                }
            }

            VerifyTagsProperties(tagWithValues.Keys.ToArray());
        }

        /// <summary>
        /// Verify that the "new tags" has all the "old tag" properties
        /// </summary>
        /// <param name="tags"></param>
        private void VerifyTagsProperties(ITag[] tags)
        {
            //We only check named tags (other types should be already filled)
            foreach (NamedTag tag in tags)
            {
                CopyTagProperties(tag, _workbookTags.ToArray());
                if (tag is TabledTag)
                    VerifyTagsProperties((tag as TabledTag).Columns, tag as TabledTag);
            }
        }

        /// <summary>
        /// Verify that the "new tags" has all the "old tag" properties (This method only apply for tabled tags, to look for the old fields on this and child tags)
        /// </summary>
        /// <param name="tags"></param>
        /// <param name="parentTag"></param>
        private void VerifyTagsProperties(ITag[] tags, TabledTag parentTag)
        {
            //We only check named tags (other types should be already filled)
            var originalParent = _workbookTags.Find((x) => x.TagName == (parentTag as NamedTag).TagName);
            var lookupTags = originalParent == null ? _workbookTags.ToArray() : (originalParent as TabledTag).Columns;

            foreach (NamedTag tag in tags)
            {
                CopyTagProperties(tag, lookupTags);
                if (tag is TabledTag)
                    VerifyTagsProperties((tag as TabledTag).Columns, tag as TabledTag);
            }
        }

        /// <summary>
        /// Restore a tag properties, is there are not in the tag source
        /// </summary>
        /// <param name="target"></param>
        /// <param name="lookupTags"></param>
        /// <returns>True if it found the searched tag.</returns>
        private bool CopyTagProperties(NamedTag target, ITag[] lookupTags)
        {
            //Look for the tag in the original tag and fix the properties of the tag
            foreach (NamedTag originalTag in lookupTags)
            {
                // The sheet name is compared only when both tags have one. Otherwise a match on
                // the name alone is enough.
                if ((!originalTag.Properties.ContainsKey("sheet-name")
                    || !target.Properties.ContainsKey("sheet-name")
                    || originalTag.Properties["sheet-name"].Equals(target.Properties["sheet-name"]))
                    & originalTag.TagName.Equals(target.TagName))
                {
                    //Get all the original properties (not stored) from the original tag
                    foreach (var item in originalTag.Properties)
                    {
                        if (target.Properties.ContainsKey(item.Key))
                        {
                            // The properties from the template win over the values sent in.
                            if (target.Properties[item.Key] != item.Value)
                                target.Properties[item.Key] = item.Value; //Replace the new tag value (if any is different)
                        }
                        else
                        {
                            target.Properties.Add(item.Key, item.Value); //Enrich the property list
                        }
                    }

                    return true; //Find the tag and the properties
                }
                else if (originalTag is TabledTag)
                {
                    bool flag = CopyTagProperties(target, (originalTag as TabledTag).Columns);
                    if (flag)
                        break;
                }
            }

            return false; //Not find the span    
        }

        private void ReplaceSimpleTags(Workbook workbook, Dictionary<ITag, IValue> tagWithValues)
        {
            foreach (Worksheet sheet in workbook.Worksheets)
            {
                //Change simple tags
                foreach (var a in tagWithValues.Where(tags => (tags.Key as NamedTag).Properties.Contains(new KeyValuePair<string, string>("sheet", sheet.Index.ToString())) && (tags.Key.GetType() == typeof(LiteralTag) || tags.Key.GetType() == typeof(ImageTag))))
                {
                    ReplaceTag(sheet, a.Key as NamedTag, a.Value);
                }
            }  
        }

        private void ReplaceTag(Worksheet sheet, NamedTag nTag, IValue tagValue, int rowSum=0, int columnSum=0, Dictionary<int, Style> columnsStyle = null)
        {
            //Get the cell properties 
            var cellProperties = nTag.Properties.Where(x => x.Key.StartsWith("cell")).Select(x => x.Value).ToList();

            foreach (string cell in cellProperties)
            {
                Cell currentCell = sheet.Cells[cell];
                // The style is read from the template cell before the offset is applied. This way
                // the template's format decides how the value is converted, and it is cached per
                // column.
                Style cellStyle = GetCellStyle(currentCell, columnsStyle);

                if (rowSum > 0 || columnSum > 0)
                    currentCell = sheet.Cells[currentCell.Row + rowSum, currentCell.Column + columnSum];

                // Allows whitespace between the open tag, the name and the close tag. The tag name
                // is put into the pattern exactly as it is.
                string regExpr = string.Format("{0}(\\s)*{1}(\\s)*{2}",
                    ConvertToRegexString(_tagType.OpenTag),
                    nTag.TagName,
                    ConvertToRegexString(_tagType.CloseTag));

                // Formula cells are left as they are, and they are recalculated after all values
                // are written.
                if (!currentCell.IsFormula)
                    ChangeCellValue(currentCell, regExpr, tagValue, cellStyle);

                if (currentCell.GetStyle().IsTextWrapped)
                    sheet.AutoFitRow(currentCell.Row);
            }
        }

        private Style GetCellStyle(Cell cell, Dictionary<int, Style> columnsStyle)
        {
            if (columnsStyle != null)
            {
                // The style is read only once per column and reused for all generated rows.
                if (!columnsStyle.ContainsKey(cell.Column))
                {
                    //Only need to calculate a new style once per column
                    Style calculatedStyle = cell.GetStyle();
                    columnsStyle.Add(cell.Column, calculatedStyle);
                }
                return columnsStyle[cell.Column];
            }
            return cell.GetStyle();
        }

        #region Tabled

        #region ReplaceTabledTags

        private void ReplaceTabledTags(Workbook workbook, Dictionary<ITag, IValue> tagWithValues)
        {
            // Removes the Foreach and End markers first, so they never end up in the copied data
            // rows.
            RemoveReservedWords(workbook);
            //Change loop tags
            foreach (Worksheet sheet in workbook.Worksheets) // steps through each workbook SHEET
            {
                IEnumerable<KeyValuePair<ITag, IValue>> tabledTags = tagWithValues.Where(tags => (tags.Key as NamedTag)
                    .Properties.Contains(new KeyValuePair<string, string>("sheet", sheet.Index.ToString())) 
                    && tags.Key.GetType() == typeof(TabledTag));

                // The filter is run again on each access. The order stays the same because the
                // dictionary is not changed while this runs.
                for (int i = 0; i < tabledTags.Count(); i++)
                {
                    KeyValuePair<ITag, IValue> modifyTag = tabledTags.ElementAt(i);
                    int rowsAdded = ReplaceTabledTag(sheet, modifyTag.Key as TabledTag, modifyTag.Value as TabledValue);
                    // Must run after each table is expanded, before the next table reads its own
                    // cells.
                    FixCellPositionsByRowsAdded(sheet, tabledTags, modifyTag.Key as TabledTag, i, rowsAdded);
                }
            }
        }

        private int ReplaceTabledTag(Worksheet worksheet, TabledTag tag, TabledValue value)
        {
            int currentRow;
            int rowCounter = 0;
            int iLinesCopied;
            Cells cells = worksheet.Cells;
            Cell startRowTemplate = cells[tag.Properties["start-cell"]];
            Cell finishRowTemplate = cells[tag.Properties["end-cell"]];
            List<int> innerTablesRowsAdded = new List<int>();
            List<InnerTableMetadata> innerTablesTags = new List<InnerTableMetadata>();
            Dictionary<int, Style> columnsStyle = new Dictionary<int, Style>();
            // We get the number of rows for the first based on the tag data
            var rowsFirstTable = value.Rows.Count();

            if (rowsFirstTable > 0)
            {
                // we define the first row of the template
                currentRow = startRowTemplate.Row;
                iLinesCopied = currentRow;
                // Opens one blank row per data row just below the template row. Each pass copies
                // the template one row down and fills the row it left, so the template keeps
                // moving ahead of the data. For example, a template at row 5 with 3 rows fills
                // rows 5, 6 and 7, and the template ends up at row 8.
                cells.InsertRows(iLinesCopied + 1, rowsFirstTable);

                foreach (TabledValueRow row in value.Rows)
                {
                    cells.CopyRow(cells, iLinesCopied, iLinesCopied + 1);
                    for (int i = 0; i < tag.Columns.Length; i++)
                    {
                        NamedTag tagTemplate = tag.Columns[i] as NamedTag;

                        if (tagTemplate is TabledTag)
                		{
                            innerTablesTags.Add(new InnerTableMetadata()
                            {
                                ParentTableRowNumber = rowCounter,
                                TabledTag = tagTemplate as TabledTag,
                                TabledValue = row.Cells[i] as TabledValue,
                            }
                            );
                        }

                        ReplaceTagGivenExactRowIndex(worksheet, tagTemplate, row.Cells[i], iLinesCopied, columnsStyle);
                    }

                    // Each parent row has one counter, starting at 0, for the inner rows inserted
                    // under it.
                    innerTablesRowsAdded.Add(0);
                    rowCounter++;
                    iLinesCopied++;    //The Template row
                }

                // The template has now moved past the last data row, so it is deleted. The block
                // then grows by exactly (rows - 1).
                cells.DeleteRow(iLinesCopied);

                var initialRowsAdded = innerTablesTags.Count;
                var listInnerTablesRowsAdded = new List<int>();
                // When nested tables exist, rowCounter is restarted so that it counts rows across
                // the nested levels.
                rowCounter = innerTablesTags.Count > 0 ? 0 : rowCounter; // the rowCounter number count the position number of rows. how many nested rows will have the table

                for (int i = 0; i < innerTablesTags.Count; i++)
				{
					Dictionary<int, Style> columnsStyleInnerTables = new Dictionary<int, Style>();
                    // Nested tables are handled one depth at a time. Once i passes the entries
                    // queued for the current depth, the counters gathered for that depth become
                    // the parent counters for the next one, and the row positions start again from
                    // 0.
                    if (i == initialRowsAdded)
                    {
                        innerTablesRowsAdded = listInnerTablesRowsAdded;
                        initialRowsAdded = innerTablesTags.Count;
                        rowCounter = 0;
                    }

                    var currentInnerTable = innerTablesTags[i];
                    var innerTableStartRow = currentRow;
                    // Finds the start of this inner table by adding up the rows already inserted
                    // for every earlier parent row. For example, with counters [2, 0, 3] and
                    // parent row 2, the offset is 2.
                    var rowsAdded = currentInnerTable.ParentTableRowNumber == 0 ? 0 : SumAllPreviousRows(innerTablesRowsAdded, currentInnerTable.ParentTableRowNumber);
                    innerTableStartRow += currentInnerTable.ParentTableRowNumber == 0 ? 0 : rowsAdded;

                    var tabledTagTemplate = currentInnerTable.TabledTag;

                	//Draw rows and replace
                    if (currentInnerTable.TabledValue.Rows.Length > 0)
					{
                        int j = 0;
                        for (; j < currentInnerTable.TabledValue.Rows.Length; j++)
                        {
                            // A new row is inserted only while the parent row's counter has not
                            // passed j. The template is copied up into the inserted row, and the
                            // counter records the inserted row so later offsets include it.
                            if (innerTablesRowsAdded[currentInnerTable.ParentTableRowNumber] >= j)
                            {
                                cells.InsertRow(innerTableStartRow + j);
                                cells.CopyRow(cells, (innerTableStartRow + j + 1), (innerTableStartRow + j));
                                // Count the rows inserted for the parent row
                                innerTablesRowsAdded[currentInnerTable.ParentTableRowNumber]++;
                            }

                            var currentInnerTableValues = currentInnerTable.TabledValue.Rows[j];

                            for (int k = 0; k < tabledTagTemplate.Columns.Length; k++)
                            {
                                NamedTag innerTabledTagTemplate = tabledTagTemplate.Columns[k] as NamedTag;

                                if (innerTabledTagTemplate is TabledTag)
                                {
                                    // Deeper tables are not drawn here. They are queued with their
                                    // absolute parent row and handled when the loop reaches the
                                    // next depth.
                                    innerTablesTags.Add(
                                        new InnerTableMetadata()
                                        {
                                            ParentTableRowNumber = SumAllPreviousRows(innerTablesRowsAdded, currentInnerTable.ParentTableRowNumber) + j,
                                            TabledTag = innerTabledTagTemplate as TabledTag,
                                            TabledValue = currentInnerTableValues.Cells[k] as TabledValue,
                                        }
                                        );
                                }
                                else
                                {
                                    ReplaceTag(worksheet, innerTabledTagTemplate, currentInnerTableValues.Cells[k], rowsAdded + j, 0, columnsStyleInnerTables);
                                }
                            }

                            listInnerTablesRowsAdded.Add(0);
                            rowCounter++;
                        }

                        // Removes the inner template row that is left below the filled rows.
                        cells.DeleteRow(innerTableStartRow + j);
                    }
                    else
                    {
                        //Empty table
                        for (int k = 0; k < tabledTagTemplate.Columns.Length; k++)
                        {
                            NamedTag innerTabledTagTemplate = tabledTagTemplate.Columns[k] as NamedTag;
                            ReplaceTag(worksheet, innerTabledTagTemplate, new StringValue(string.Empty), rowsAdded + 0, 0);
                        }
                        // An empty inner table still keeps one row whose placeholders are blanked,
                        // so it counts as one row for the parent.
                        innerTablesRowsAdded[currentInnerTable.ParentTableRowNumber]++;
                        listInnerTablesRowsAdded.Add(0);
                        rowCounter++;
                    }
				}

                //Adjust template selection, because the deletion process may have deleted the template.
                startRowTemplate = cells.GetCell(currentRow, startRowTemplate.Column);
                AdjustTableStyle(worksheet, startRowTemplate, finishRowTemplate, rowCounter);

            }
            else
            {
                // With no rows, the template row stays and only its placeholders are cleared,
                // nested tables included.
                CleanRowForEmptyTable(worksheet, tag);
            }

            // This is the row count for the outer table, or 0 when it was empty. The caller uses
            // it to shift the tables below.
            return rowCounter;
        }

        /// <summary>
        /// Replace a tag but the row index is provided.
        /// </summary>
        /// <param name="sheet">Select here the sheet to work with the cells</param>
        /// <param name="nTag">This param is the tag to be replaced</param>
        /// <param name="tagValue">This param is the text to replace</param>
        /// <param name="rowIndex">This param is the absolute row index</param>
        /// <param name="columnsStyle">This param is the style</param>
        private void ReplaceTagGivenExactRowIndex(Worksheet sheet, NamedTag nTag, IValue tagValue, int rowIndex, Dictionary<int, Style> columnsStyle = null)
        {
            //Get the cell properties
            var cellProperties = nTag.Properties.Where(x => x.Key.StartsWith("cell")).Select(x => x.Value).ToList();

            foreach (string cell in cellProperties)
            {
                Cell currentCell = sheet.Cells[cell];
                Style cellStyle = GetCellStyle(currentCell, columnsStyle);

                if (rowIndex > 0)
                    currentCell = sheet.Cells[rowIndex, currentCell.Column];

                string regExpr = string.Format("{0}(\\s)*{1}(\\s)*{2}",
                    ConvertToRegexString(_tagType.OpenTag),
                    nTag.TagName,
                    ConvertToRegexString(_tagType.CloseTag));

                if (!currentCell.IsFormula)
                    ChangeCellValue(currentCell, regExpr, tagValue, cellStyle);

                if (cellStyle.IsTextWrapped)
                {
                    sheet.AutoFitRow(currentCell.Row);
                }
            }
        }

        /// <summary>
        /// Clean a tabled tag without any value. The Columns, table and others properties (like close and open tag) will be replaced by empty value.
        /// </summary>
        /// <param name="worksheet"></param>
        /// <param name="tag">The tabled tag to be cleared</param>
        private void CleanRowForEmptyTable(Worksheet worksheet, TabledTag tag)
        {
            TabledTag tabledTagTemplate = null;

            for (int i = 0; i < tag.Columns.Length; i++)
            {
                if ((tabledTagTemplate = tag.Columns[i] as TabledTag) != null)
                {
                    CleanRowForEmptyTable(worksheet, tabledTagTemplate);
                }
                else
                {
                    NamedTag namedTag = tag.Columns[i] as NamedTag;
                    ReplaceTag(worksheet, namedTag, new StringValue(string.Empty));
                }
            }
        }

        private int SumAllPreviousRows(List<int> innerTablesRowsAdded, int currrentRow)
        {
            int result = 0;
            for (int i = 0; i < currrentRow; i++)
            {
                result += innerTablesRowsAdded[i];
            }
            return result;
        }

        /// <summary>
        /// Fix the starting and end cell for the tables.
        /// </summary>
        /// <param name="worksheet">Sheet with all the cells</param>
        /// <param name="tabledTags">Collection with the tables</param>
        /// <param name="modifyTag">Table we need to use as base</param>
        /// <param name="currentPosition">Position on the collection</param>
        /// <param name="rowsAdded">Fix the "border" cells from the tables.</param>
        private void FixCellPositionsByRowsAdded(Worksheet worksheet, IEnumerable<KeyValuePair<ITag, IValue>> tabledTags, TabledTag modifyTag, int currentPosition, int rowsAdded)
        {
            if (rowsAdded > 0)
            {
                //Get the first reference cell to compare all the "upper tables"
                Cell startRowModifyTemplate = worksheet.Cells[modifyTag.Properties["start-cell"]];
                currentPosition++;
                //Fix the tables in the tag collection. Could be any number (included 0)
                for (; currentPosition < tabledTags.Count(); currentPosition++)
                {
                    TabledTag tabledTag = tabledTags.ElementAt(currentPosition).Key as TabledTag;
                    // This rewrites the start, end and cell properties of the later tags in place,
                    // so the next ReplaceTabledTag call reads positions that are already shifted.
                    FixTabledCellPositionsByRowsAdded(tabledTag, worksheet, startRowModifyTemplate, rowsAdded);
                }
            }
        }

        /// <summary>
        /// Main method to apply the positions to the cell
        /// </summary>
        /// <param name="tabledTag">Reference of the fields to compare the changes (the start cells, end cells and columns.</param>
        /// <param name="worksheet">Sheet with all the cells</param>
        /// <param name="startRowModifyTemplate">Reference to compare all the tables</param>
        /// <param name="rowsAdded">Fix the "border" cells from the tables.</param>
        private void FixTabledCellPositionsByRowsAdded(TabledTag tabledTag, Worksheet worksheet, Cell startRowModifyTemplate, int rowsAdded)
        {
            Cell currentStartRowModifyTemplate = worksheet.Cells[tabledTag.Properties["start-cell"]];

            //Correct start rows
            if (startRowModifyTemplate.Row < currentStartRowModifyTemplate.Row)
            {
                Cell currentEndRowModifyTemplate = worksheet.Cells[tabledTag.Properties["end-cell"]];

                // The template row itself is reused, so tables further down move by (rowsAdded -
                // 1). For example, an earlier table with 3 rows pushes them down by 2.
                Cell fixedStartCell = worksheet.Cells.GetCell(currentStartRowModifyTemplate.Row + rowsAdded - 1, currentStartRowModifyTemplate.Column);
                Cell fixedEndCell = worksheet.Cells.GetCell(currentEndRowModifyTemplate.Row + rowsAdded - 1, currentEndRowModifyTemplate.Column);

                //Apply the changes in the tabled tag config
                if (fixedStartCell != null && fixedEndCell != null)
                {
                    //Big change
                    tabledTag.Properties["start-cell"] = fixedStartCell.Name;
                    tabledTag.Properties["end-cell"] = fixedEndCell.Name;

                    //Particular changes in the table content
                    foreach (NamedTag item in tabledTag.Columns)
                    {
                        if (item is TabledTag)
                        {
                            FixTabledCellPositionsByRowsAdded(item as TabledTag, worksheet, startRowModifyTemplate, rowsAdded);
                        }
                        else
                        {
                            //Re-generate the cell position property
                            Cell currentStartCell = worksheet.Cells[item.Properties["cell"]];
                            Cell fixedCell = worksheet.Cells.GetCell(currentStartCell.Row + rowsAdded - 1, currentStartCell.Column);

                            if (fixedCell != null)
                                item.Properties["cell"] = fixedCell.Name;
                        }
                    }
                }
            }
        }

   	    /// <summary>
        /// This method has the responsibility to copy the style of a region into all the new rows.
        /// </summary>
        /// <param name="worksheet">Containt the selected range i.e. A1:B1, this range is called "template"</param>
        /// <param name="startRowTemplate">This cell represent the start limit of the template </param>
        /// <param name="finishRowTemplate">This cell represent the end limit of the template </param>
        /// <param name="numberRowsAded">the number of rows that need to be added to the sheet</param>
        /// <remarks>Just need to set the TableStyleType to apply the format.</remarks>
        private void AdjustTableStyle(Worksheet worksheet, Cell startRowTemplate, Cell finishRowTemplate, int numberRowsAded)
        {
            bool isHeaderDisplayed;

            ListObject listObject = null;
            ListObjectCollection objectCollection = worksheet.ListObjects;
            int listObjectIndex = 0;

            for (; listObjectIndex < objectCollection.Count; listObjectIndex++)
            {
                ListObject listObjectTemp = objectCollection[listObjectIndex];

                //Make sure if the range object is find
                if (listObjectTemp.StartRow <= startRowTemplate.Row
                    && listObjectTemp.EndRow >= finishRowTemplate.Row
                    && listObjectTemp.StartColumn <= startRowTemplate.Column
                    && listObjectTemp.EndColumn >= finishRowTemplate.Column)
                {
                    listObject = listObjectTemp;
                    break;
                }
            }

            if (listObject != null)
            {
                int startRow = listObject.StartRow;
                int startColumn = listObject.StartColumn;
                int endColumn = listObject.EndColumn;

                TableStyleType tableStyleType = listObject.TableStyleType;
                // A header is kept only when the template row lies below the table's first row.
                isHeaderDisplayed = (startRowTemplate.Row > listObject.StartRow);

                // The table is removed and added again over the new range. Its style type is saved
                // first, because the new table does not keep it.
                worksheet.ListObjects.RemoveAt(listObjectIndex);

                //Only need to do the ".Add" operation.
                worksheet.ListObjects.Add(startRow,startColumn,startRowTemplate.Row + numberRowsAded - 1,endColumn,isHeaderDisplayed);

                worksheet.ListObjects[worksheet.ListObjects.Count - 1].TableStyleType = tableStyleType;
            }
        }        

        #endregion ReplaceTabledTags
        #endregion Tabled

        /// <summary>
        /// Change the cell value. In somecases, this method delete the XLSX style when fill the template
        /// </summary>
        /// <param name="cell">The current cell</param>
        /// <param name="lookupValue">Tag to be replaced with any RegEx</param>
        /// <param name="newValue">The new value to the cell</param>
        private void ChangeCellValue(Cell cell, string lookupValue, IValue newValue, Style cellStyle)
        {
            Regex regex = new Regex(lookupValue);
            string formatedValue = string.Empty;

            if (newValue is StringValue)
            {
                //  The regex replacement treats the "$" character as a substitution, here we escape it
                string newStringValue = newValue.Value.ToString().Replace("$", "$$");
                formatedValue = regex.Replace(cell.StringValue, newStringValue);
            }
            else if (newValue is ByteValue)
            {
                byte[] values = newValue.Value as byte[];

                //Clear empty tags
                formatedValue = regex.Replace(cell.StringValue, string.Empty);

                //Don't insert any image if the value is invalid.
                if (values != null && values.Length != 0)
                {
                    MemoryStream memoryStream = new MemoryStream(values);
                    int pos = cell.Worksheet.Pictures.Add(cell.Row, cell.Column, memoryStream);

                    //Adjust scale
                    CalculateResize(cell, pos);
                    
                }
            }
            PutCellValue(cell, formatedValue, cellStyle);

        }


        #region Images functions

        private void CalculateResize(Cell cell, int pos)
        {
            try
            {
                // The picture is scaled to fit the cell, and the smaller factor keeps its aspect
                // ratio. For example, a 100 by 20 cell and a 200 by 40 picture give factors of 0.5
                // and 0.5.
                double scaleWidth = cell.Worksheet.Cells.GetColumnWidthPixel(cell.Column) / cell.Worksheet.Pictures[pos].WidthPt;
                int width, height;
                double scaleHeight = cell.Worksheet.Cells.GetRowHeightPixel(cell.Row) / cell.Worksheet.Pictures[pos].HeightPt;
                double scale = Math.Min(scaleWidth, scaleHeight);

                width = (int)(cell.Worksheet.Pictures[pos].WidthPt * scale);
                height = (int)(cell.Worksheet.Pictures[pos].HeightPt * scale);

                CenterImage(cell, pos, width);
                cell.Worksheet.Pictures[pos].Height = height;
                cell.Worksheet.Pictures[pos].Width = width;
            }
            catch
            {
            }

        }

        private void CenterImage(Cell cell, int pos, int newWidth)
        {
            // Centres the picture horizontally. For example, a 100 px column and a 50 px picture
            // give a left offset of 25.
            int left = (cell.Worksheet.Cells.GetColumnWidthPixel(cell.Column) / 2) - (newWidth / 2);
            cell.Worksheet.Pictures[pos].Left = left;
        }

        #endregion Images functions

        #region Remove Reserved Words

        private void RemoveReservedWords(Workbook workbook)
        {
            Cell foundedCell;
            var regEx = CreateRegexByTagTypeReservedWords();

            FindOptions options = new FindOptions();
            options.LookAtType = LookAtType.Contains;
            options.LookInType = LookInType.Values;
            options.SearchNext = true;
            options.RegexKey = true;

            foreach (Worksheet sheet in workbook.Worksheets)
            {
                Cell lastFoundedCell = null;

                // Each search continues after the previous match, and the loop stops when nothing
                // more is found.
                while ((foundedCell = sheet.Cells.Find(regEx.ToString(), lastFoundedCell, options)) != null)
                {
                    lastFoundedCell = foundedCell;
                    var lastFoundedString = foundedCell.Value.ToString();
                    var formatedLastFoundedString = regEx.Replace(lastFoundedString, string.Empty);
                    PutCellValue(foundedCell, formatedLastFoundedString);
                }
            }
        }

        #endregion Remove Foreach and End

        #region Format Value

        private void PutCellValue(Cell cell, string value, Style cellStyle = null)
        {
            if (cellStyle == null)
            {
                cell.PutValue(value);
            }

            if (ConvertValueByFormat(cellStyle))
            {
                bool valueWritted = false;

                //Just try to replace a value when is not empty.
                if (!string.IsNullOrEmpty(value) && !value.StartsWith("["))
                {
                    try
                    {
                        if (cellStyle.IsDateTime)
                        {
                            // The text is parsed with the UI culture, and PutValue with conversion
                            // turns it back into a typed date.
                            cell.PutValue(Convert.ToDateTime(value, Thread.CurrentThread.CurrentUICulture).ToString(), true);
                            valueWritted = true;
                        }
                        else if (ConvertValueToDouble(cellStyle))
                        {
                            // Parsed with the UI culture so that local decimal separators are
                            // understood.
                            cell.PutValue(Convert.ToDouble(value, Thread.CurrentThread.CurrentUICulture).ToString(), true);
                            valueWritted = true;
                        }
                    }
                    catch
                    {
                        //No convert needed
                    }
                }

                //Write the value to the cell is no conversion was needed.
                if (!valueWritted)
                    cell.PutValue(value, true);
            }
            else
            {
                cell.PutValue(value);
            }
        }

        private bool ConvertValueByFormat(Style cellStyle)
        {
            bool convertValue = false;

            try
            {
                //The General format cell shows numbers as they are entered with the following exceptions:
                //
                //  Text values are displayed as text.
                //  For numbers with more than 11 digits, the style shows 11 digits and switches to scientific notation if there are more.
                //  For numbers with decimal parts, the style shows as many characters as possible within the 11 characters,
                //  including the decimal point and decimal value.
                //  Any part of a number that exceeds the style's 11 character width switches to scientific notation.All numbers in scientific
                //  notation (in both positive and negative exponents) count towards the 11 character limit.
                bool defaultFormat = !string.IsNullOrEmpty(cellStyle.CultureCustom) && (cellStyle.CultureCustom == "General" || cellStyle.CultureCustom == "@");

                // Built-in format numbers 1 to 48, as well as date, percent, non-General or custom
                // formats, all ask for conversion.
                if ((cellStyle.Number > 0 && cellStyle.Number < 49)
                    || cellStyle.IsDateTime
                    || cellStyle.IsPercent
                    || !defaultFormat
                    || !string.IsNullOrEmpty(cellStyle.Custom))
                {
                    convertValue = true;
                }
            }
            catch
            {
                //Not set the format.
            }

            return convertValue;
        }

        private bool ConvertValueToDouble(Style cellStyle)
        {
            var memberInit = new List<int>();
            bool flag = false;
            // These are the built-in number and currency format ids that are treated as numeric.
            memberInit.AddRange(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 37, 38, 39, 40 });

            if (memberInit.Contains(cellStyle.Number)  || !string.IsNullOrEmpty(cellStyle.CultureCustom) || !string.IsNullOrEmpty(cellStyle.Custom))
            {
                flag = true;
            }
            return flag;
        }
        #endregion Format Value

        protected Regex CreateRegexByTagTypeReservedWords()
        {
            var openTagString = ConvertToRegexString(_tagType.OpenTag);
            var closedTagString = ConvertToRegexString(_tagType.CloseTag);

            // Matches the markers "Foreach: names" and "End" between the open and close tags,
            // allowing whitespace.
            return new Regex(string.Format("{0}((\\s)*Foreach(\\s)*:([\\w,\\s])*|(\\s)*End(\\s)*){1}",
                openTagString,
                closedTagString));
        }
    }
}
