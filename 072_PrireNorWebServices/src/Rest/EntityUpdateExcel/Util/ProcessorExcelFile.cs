using Aspose.Cells;
using PrireNor.BL;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.BAEnvironment;
using Prirenor.Injection.Attributes;
using PrireNor.PAL.XPath.FileManager;
using PrireNor.Web.Interfaces.Entities.Model.Excel;
using PrireNor.Web.Interfaces.Rest.EntityUpdate;
using PrireNor.Web.Services.Rest.EntityUpdateExcel.Facade;
using PrireNor.Web.Services.Rest.EntityUpdateExcel.Util.Excel;
using Prirenor.Injection;
using Model = PrireNor.Web.Interfaces.Entities.Model.Excel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Services.Rest.EntityUpdateExcel.Util
{
    /// <summary>
    /// Processor of Excel's file used to read and <see cref="PrireNor.Web.Interfaces.Entities.Model.Excel.EntityData"/> per file and generate a excel file per <see cref="PrireNor.Web.Interfaces.Entities.Model.Excel.EntityData"/>
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ProcessorExcelFile : IProcessorExcelFile
    {
        private readonly IEntityUpdateGetDataHandlerFacede _entityUpdateGetDataHandlerFacede;
        private readonly IResourceCatalog _resourceCatalog;
        private const string EnUsCulture = "en-US";

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessorExcelFile"/> class.
        /// </summary>
        /// <param name="entityUpdateGetDataHandlerFacede">The entity update get data handler facede.</param>
        /// <param name="resourceCatalog">The resource catalog.</param>
        public ProcessorExcelFile(
            IEntityUpdateGetDataHandlerFacede entityUpdateGetDataHandlerFacede,
            IResourceCatalog resourceCatalog)
        {
            _entityUpdateGetDataHandlerFacede = entityUpdateGetDataHandlerFacede;
            _resourceCatalog = resourceCatalog;
        }

        /// <inheritdoc/>
        public PrireNor.Web.Interfaces.Entities.Model.Excel.EntityData ReadExcelFile(HttpContext httpContext) 
        {
            var byteFile = ExtractFileFromRequest(ref httpContext);

            return GetEntityFileContent(ref byteFile);
        }

        /// <inheritdoc/>
        public byte[] GenerateExcelFile(PrireNor.Web.Interfaces.Entities.Model.Excel.EntityData entityData, ICredential credential)
        {
            if (entityData == null)
            {
                throw new CEntityUpdateExcelException(BaseApplicationException.ENumberError.INVALID_ENTITY_EXCEL_FILE, _resourceCatalog.GetResource("update-entity-excel-filecontainscannotgenerated"));
            }

            var workbook = CreateEntitiesDataWorkBook(entityData, credential);

            return SaveExcelOutputUtil.GetExcelXLSXFileBytes(workbook);
        }

        #region private

        /// <summary>
        /// Creates the entities data work book with the data for export.
        /// </summary>
        /// <param name="entityData">The entity data.</param>
        /// <returns>
        /// Workbook with the data
        /// </returns>
        private Workbook CreateEntitiesDataWorkBook(PrireNor.Web.Interfaces.Entities.Model.Excel.EntityData entityData, ICredential credential)
        {
            //Init a new workbook
            Workbook workbook = SaveExcelOutputUtil.BuildExcelXLSXWorkbook();
            
            // The Data, Configuration and List sheets are created here in that order, and uploads
            // are checked against this order and these names. The workbook comes with one sheet
            // and gets two more here, making three, which matches NUMBERWORKSHEETS.
            var formatDate = StyleExcelHelper.GetFormatFullDate();
            workbook.Worksheets.Add();
            workbook.Worksheets.Add();

            //Add global style
            StyleExcelHelper.SetGlobalStyle(workbook);

            //Work with sheet
            var sheetData = workbook.Worksheets[0];
            var sheetConfiguration = workbook.Worksheets[1];
            var sheetList = workbook.Worksheets[2];
            sheetData.Name = "Data";
            sheetConfiguration.Name = "Configuration";
            sheetList.Name = "List";

            // Start value of each row for create header for each collection item.
            int index = 1;
            int lastColumn = 0;
            // Header row 0 is written before any data, so data rows start at 1.
            FillHeadersWithVitualColumn(sheetData, entityData.EntitiesMetadata);
            // The Configuration sheet is what an upload reads back to rebuild metadata. Its layout
            // must stay in step with GetConfigurationFormExcelFile.
            FillConfigurationSheet(sheetConfiguration, sheetData, entityData);
            // The Data header row holds one display name per metadata column, then VirtualHash,
            // then BizKey. This count is therefore the zero-based index of the VirtualHash column.
            // With 4 metadata columns, the values sit in 0..3, the hash in 4 and BizKey in 5.
            lastColumn = entityData.EntitiesMetadata.Count;

            //Gets columns with type datetime for make convertions
            var columnsWithDate = GetColumnsDate(entityData.EntitiesMetadata);

            //Create data for export
            foreach (var item in entityData.EntitiesDataRows)
            {
                // Dates are converted in place on the row before the hash is computed in
                // GetDataFromItem. The exported hash therefore covers the localized, formatted
                // text the user sees.
                AdjustColumnsDate(item, columnsWithDate, formatDate, credential);

                var objectArrayList = new ArrayList(GetDataFromItem(item));
                // Row index equals position in EntitiesDataRows plus one, because row 0 is the
                // header.
                sheetData.Cells.ImportArrayList(objectArrayList, index, 0,EntityUpdateExcelConstant.HORIZONTAL);
                StyleExcelHelper.ApplyStyleRowsElements(index, index, sheetData.Cells, 1, objectArrayList.Count, 0);
                //Next Value
                index++;
            }

            //Autofit value in each columns
            workbook.Worksheets[0].AutoFitColumns();
            workbook.Worksheets[1].AutoFitColumns();
            //block columns
            StyleExcelHelper.BlockColumns(sheetData, new List<int>(){0, lastColumn});
            //hidden Columns
            StyleExcelHelper.HiddenColumns(sheetData, new List<int>() { lastColumn });
            
            //AddValitation
            if (entityData.EntitiesDataRows.Count > 0)
            {
                AddValitationToExcel(sheetData, sheetList, entityData);
            }
            //protected worksheet
            StyleExcelHelper.SetProtectionAndHiddenWorksheet(sheetConfiguration);
            StyleExcelHelper.SetProtectionAndHiddenWorksheet(sheetList);

            return workbook;
        }

        /// <summary>
        /// Adjusts the columns date by removing the date time format.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="columnsDate">The columns date.</param>
        /// <param name="formatDate">The format date.</param>
        private void AdjustColumnsDate(PrireNor.Web.Interfaces.Entities.Model.Excel.EntityDataRow item, List<Guid> columnsDate, string formatDate, ICredential credential)
        {
            if (columnsDate.Count > 0)
            {
                foreach (var guidColumn in columnsDate)
                {
                    var valueColumn = item.Values[guidColumn]?.ToString();
                    if (valueColumn != null && valueColumn != EntityUpdateExcelConstant.WILDCARD)
                    {
                        if (formatDate != null)
                        {
                            var dateBd = DateTime.Parse(valueColumn);
                            dateBd = LocalizeDateServerDateToClientDate(dateBd, credential);
                            item.Values[guidColumn] = dateBd.ToString(formatDate);
                        }
                        else
                        {
                            var dateBd = DateTime.Parse(valueColumn);
                            item.Values[guidColumn] = LocalizeDateServerDateToClientDate(dateBd, credential);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Localizes the date server date to client date.
        /// </summary>
        /// <param name="date">The date.</param>
        /// <returns></returns>
        private DateTime LocalizeDateServerDateToClientDate(DateTime? date, ICredential credential)
        {
            if (credential != null && date != null)
                return new CBLGlobalization(credential.TimeZone, "").ServerDateToClientDate(date.Value);
            return date.Value;
        }

        /// <summary>
        /// Gets the columns with type datetime.
        /// </summary>
        /// <param name="entitiesMetadata">The entities metadata.</param>
        /// <returns></returns>
        private List<Guid> GetColumnsDate(List<PrireNor.Web.Interfaces.Entities.Model.Excel.EntityMetadataColumn> entitiesMetadata) 
        {
            var columns = new List<Guid>();
            foreach (var column in entitiesMetadata)
            {
                if (column.Type == "DateTime") 
                {
                    columns.Add(column.GuidAttribute);
                }
            }
            return columns;
        }

        /// <summary>
        /// Add the list validation of booleans and the related entities to excel file.
        /// 
        /// </summary>
        /// <param name="sheetData">Sheet data of excel.</param>
        /// <param name="sheetList">Sheet list of excel.</param>
        /// <param name="entityData">processed entity.</param>
        private void AddValitationToExcel(Worksheet sheetData, Worksheet sheetList, PrireNor.Web.Interfaces.Entities.Model.Excel.EntityData entityData)
        {
            //Columns to start valitation at list columns.
            var indexSumary = 0;

            //Find "AttDisable"
            AddBooleanEnables(sheetData, sheetList, FindDisableColumn(entityData), indexSumary, entityData.EntitiesDataRows.Count);

            //Start validations of references entities
            AddReferences(sheetData, sheetList, entityData,indexSumary + 2);
        }

        /// <summary>
        /// Adds the references.
        /// 
        /// </summary>
        /// <param name="sheetData">Sheet data of excel.</param>
        /// <param name="sheetList">Sheet list of excel.</param>
        /// <param name="entityData">processed entity.</param>
        /// <param name="index">The index last unlocated column.</param>
        private void AddReferences(Worksheet sheetData, Worksheet sheetList, PrireNor.Web.Interfaces.Entities.Model.Excel.EntityData entityData, int index)
        {
            //Add routine validation for each columns and related with system entity and add valition.
            foreach (var column in entityData.EntitiesMetadata.Where(col => GuidCollection.entitySystemWithList.Contains(col.GuidRelatedEntity)))
            { 
                var data = this._entityUpdateGetDataHandlerFacede.GetOptionsEntitySystem(column.GuidRelatedEntity);
                CellArea area = CalulateArea(column.ColumnName, entityData.EntitiesDataRows.Count,true);

                PrireNor.Web.Services.Rest.EntityUpdateExcel.Util.Excel.StyleExcelHelper.AddValidationList(sheetData, sheetList, index, column.NameAttribute + "List", data,area);
                index += 2;
            }
        }

        /// <summary>
        /// Add formulation to booleans fields and fill the list with values.
        /// </summary>
        /// <param name="sheetData">The sheet data.</param>
        /// <param name="sheetList">The sheet list.</param>
        /// <param name="nameColumn">The name column.</param>
        /// <param name="columnList">The column list.</param>
        private void AddBooleanEnables(Worksheet sheetData, Worksheet sheetList, string nameColumn , int columnList, int totalRows) 
        {
            var values = new Dictionary<string, string>() {{ "True", "True"},{ "False", "False"}};
            CellArea area = CalulateArea(nameColumn, totalRows, true);
            PrireNor.Web.Services.Rest.EntityUpdateExcel.Util.Excel.StyleExcelHelper.AddValidationList(sheetData, sheetList, columnList, "AttDisable", values, area);
        }

        /// <summary>
        /// Calulates the area.
        /// </summary>
        /// <param name="nameColumn">The name column.</param>
        /// <param name="totalRows">The total rows.</param>
        /// <returns></returns>
        private CellArea CalulateArea(string nameColumn, int totalRows, bool withHeader = false)
        {
            CellArea area = new CellArea();
            // nameColumn is a spreadsheet letter such as "C", taken from the metadata ColumnName.
            area.StartColumn = CellsHelper.ColumnNameToIndex(nameColumn);
            area.StartRow = withHeader ? 1 : 0;
            area.EndColumn = CellsHelper.ColumnNameToIndex(nameColumn);
            area.EndRow = totalRows;

            return area;
        }

        /// <summary>
        /// Finds the disable column.
        /// 
        /// </summary>
        /// <param name="entityData">The processing entity.</param>
        /// <returns>Return column name for corresponding "AttDisable".</returns>
        private string FindDisableColumn(PrireNor.Web.Interfaces.Entities.Model.Excel.EntityData entityData)
        {
             var _disabledColumnName = EntityManager.CEntityManager.GetEntity(entityData.NameEntity).DisabledColumnName;

            return entityData.EntitiesMetadata.FirstOrDefault(att => att.NameAttribute.StartsWith(_disabledColumnName))?.ColumnName;
        }

        /// <summary>
        /// Fills the headers with vitual column.
        /// 
        /// </summary>
        /// <param name="sheetData">The sheet data.</param>
        /// <param name="item">The item.</param>
        private void FillHeadersWithVitualColumn(Worksheet sheetData, List<PrireNor.Web.Interfaces.Entities.Model.Excel.EntityMetadataColumn> item)
        {
            var arrayList = new ArrayList(GetHeaderFromItem(item));
            arrayList.AddRange(new ArrayList() { EntityUpdateExcelConstant.NAMEHASHCOLUMN, EntityUpdateExcelConstant.VALUEHASHCOLUMN });
            //Create header for atributtes
            sheetData.Cells.ImportArrayList(arrayList, 0, 0, EntityUpdateExcelConstant.HORIZONTAL);
            //style first row (headers)
            PrireNor.Web.Services.Rest.EntityUpdateExcel.Util.Excel.StyleExcelHelper.SytleToHeaderHorizontal(sheetData, arrayList.Count, 0, 0, 45);
        }

        /// <summary>
        /// Gets the header from item.
        /// 
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        private static List<string> GetHeaderFromItem(List<PrireNor.Web.Interfaces.Entities.Model.Excel.EntityMetadataColumn> item)
        {
            return item.Select(s => s.DisplayName).ToList();
        }

        /// <summary>
        /// Gets the columns value.
        /// 
        /// </summary>
        /// <param name="items">The item.</param>
        /// <returns>List of columns</returns>
        private static List<object> GetDataFromItem(PrireNor.Web.Interfaces.Entities.Model.Excel.EntityDataRow items)
        {
            var data = ((Dictionary<Guid, object>)items.Values)
                .Select<KeyValuePair<Guid, object>, object>(x => x.Value ?? EntityUpdateExcelConstant.WILDCARD )
                .ToList();

            // The hash is computed over the values only. BizKey is appended after it and is not
            // part of the hash.
            data.Add(PrireNor.Web.Services.Rest.EntityUpdateExcel.Util.Excel.DataExcelHelper.GetHashFromRow(data));
            data.Add(items.BizKeyValue);
            return data;
        }

        /// <summary>
        /// Fills the configuration sheet with entity configuration and metadata.
        /// 
        /// </summary>
        /// <param name="sheetConfiguration">The sheet configuration.</param>
        /// <param name="sheetData">The sheet data.</param>
        /// <param name="item">The item.</param>
        private void FillConfigurationSheet(Worksheet sheetConfiguration, Worksheet sheetData, PrireNor.Web.Interfaces.Entities.Model.Excel.EntityData item)
        {
            //Fill data sheet with entities's metadata.
            FillMetadataEntity(sheetConfiguration, sheetData, item);

            //Fill data sheet with attibutes's metadata.
            FillMetadataAttributes(sheetConfiguration, sheetData, item.EntitiesMetadata);
        }

        /// <summary>
        /// Fills the metadata entity.
        /// 
        /// </summary>
        /// <param name="sheetConfiguration">The sheet configuration.</param>
        /// <param name="sheetData">The sheet data.</param>
        /// <param name="item">The item.</param>
        private void FillMetadataEntity(Worksheet sheetConfiguration, Worksheet sheetData, PrireNor.Web.Interfaces.Entities.Model.Excel.EntityData item)
        {
            var envType = ServiceLocator.GlobalLazyComponentForLegacyCode<IBusinessEnvironmentService>.Service.GetCurrentEnvironment().EnvType;
            //Fill and data Sheet with threa headers position, title, data.
            var listMetadata = new Dictionary<string, string>() {
                {"GuidEntity" ,item.GuidEntity.ToString()},
                {"NameEntity", item.NameEntity},
                {"Num", item.EntitiesDataRows.Count.ToString()},
                {"Type", item.Type.ToString()},
                {"Environment", envType.ToString()}
            };

            var index = 0;
            listMetadata.ToList().ForEach(info =>
            {
                // The post-increment writes this pair at the current row and moves on. That is why
                // the style call below uses index - 1.
                sheetConfiguration.Cells.ImportArrayList(new ArrayList() { info.Key, info.Value }, index++, 0,
                    EntityUpdateExcelConstant.HORIZONTAL);
                StyleExcelHelper.ApplyStyleRowsElements(index - 1, index, sheetConfiguration.Cells, 1, 1, 1);
            });
            PrireNor.Web.Services.Rest.EntityUpdateExcel.Util.Excel.StyleExcelHelper.SytleToHeaderVertical(sheetConfiguration, listMetadata.Count, 0);
        }

        /// <summary>
        /// Fills the metadata attributes.
        /// 
        /// </summary>
        /// <param name="sheetConfiguration">The sheet configuration.</param>
        /// <param name="sheetData">The sheet data.</param>
        /// <param name="item">The item.</param>
        private void FillMetadataAttributes(Worksheet sheetConfiguration, Worksheet sheetData, List<PrireNor.Web.Interfaces.Entities.Model.Excel.EntityMetadataColumn> item)
        {
            var index = 1;
            const int FIRSTCOLUMN = 3;
            foreach (var column in item)
            {
                // The header is written once, on the first column. With no metadata columns, no
                // header is written.
                if (index == 1) { 
                    var header = new ArrayList { "DisplayName", "NameAttribute", "Column", "GuidAttribute", "GuidRelatedEntity", "Type", "Validations", "Format" };
                    sheetConfiguration.Cells.ImportArrayList(header, 0, FIRSTCOLUMN, EntityUpdateExcelConstant.HORIZONTAL);
                    //Format header
                    PrireNor.Web.Services.Rest.EntityUpdateExcel.Util.Excel.StyleExcelHelper.SytleToHeaderHorizontal(sheetConfiguration, header.Count, FIRSTCOLUMN, 0, 45);
                }

                var arrayList = new ArrayList { column.DisplayName, column.NameAttribute, column.ColumnName, column.GuidAttribute, column.GuidRelatedEntity, column.Type, "Validations", column.Format };
                sheetConfiguration.Cells.ImportArrayList(arrayList, index, FIRSTCOLUMN, EntityUpdateExcelConstant.HORIZONTAL);

                StyleExcelHelper.ApplyStyleRowsElements(index, index, sheetConfiguration.Cells, 1, arrayList.Count, FIRSTCOLUMN);
                index++;
            }

            //Add Virtual Header and value
            AddVirtualHashAttribute(sheetConfiguration,index, FIRSTCOLUMN);
        }

        /// <summary>
        /// Adds the virtual hash attribute.
        /// 
        /// </summary>
        /// <param name="sheetConfiguration">Configuration sheet.</param>
        /// <param name="index">Index of row at table.</param>
        /// <param name="FIRSTCOLUMN">First column of excel table.</param>
        private void AddVirtualHashAttribute(Worksheet sheetConfiguration, int index, int FIRSTCOLUMN)
        {
            var columnHashData = AddVirtualHashDataValue(index);
            // Format is not written for the hash row, so reading it back gives a null Format.
            ArrayList arrayList = new ArrayList(){ columnHashData.DisplayName, columnHashData.NameAttribute, columnHashData.ColumnName, columnHashData.GuidAttribute, columnHashData.GuidRelatedEntity, columnHashData.Type, "Validations" };
            sheetConfiguration.Cells.ImportArrayList(arrayList, index, FIRSTCOLUMN, EntityUpdateExcelConstant.HORIZONTAL);
            
            StyleExcelHelper.ApplyStyleRowsElements(index, index, sheetConfiguration.Cells, 1, arrayList.Count, FIRSTCOLUMN);
        }

        /// <summary>
        /// Adds the virtual hash data value.
        /// </summary>
        /// <param name="lastColumn">The last column.</param>
        /// <returns></returns>
        private PrireNor.Web.Interfaces.Entities.Model.Excel.EntityMetadataColumn AddVirtualHashDataValue(int lastColumn) 
        {
            return new PrireNor.Web.Interfaces.Entities.Model.Excel.EntityMetadataColumn() {
                DisplayName = EntityUpdateExcelConstant.NAMEHASHCOLUMN,
                NameAttribute = EntityUpdateExcelConstant.NAMEHASHCOLUMN,
                GuidAttribute = GuidCollection.VirtualId,
                ColumnName = DataExcelHelper.NumberToColumnName(lastColumn),
                Type = "VarChar",
            };
        }

        /// <summary>
        /// Gets the entity file content.
        /// 
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>EntityData master with configuration, metadata and data with all info of file.</returns>
        private PrireNor.Web.Interfaces.Entities.Model.Excel.EntityData GetEntityFileContent(ref byte[] data)
        {
            MemoryStream memStream = new MemoryStream();

            memStream.Write(data, 0, data.Length);
            
            memStream.Seek(0, System.IO.SeekOrigin.Begin);

            var workbook = VerificateExcelFile(memStream);

            // Sheet 1 is Configuration, as verified just before.
            var entityData = GetConfigurationFormExcelFile(workbook.Worksheets[1]);
            //Verificate if entity processed and file contain same entity.
            VerificateEnvironment(entityData.Environment);

            var worksheetData = workbook.Worksheets[0];

            var cells = VerificationCells(worksheetData.Cells);

            //+2 because file contain header and start at 1.
            for (int rowSheet = 2; rowSheet <= cells.MaxDataRow + 1; rowSheet++)
            {
                var itemEntity = new PrireNor.Web.Interfaces.Entities.Model.Excel.EntityDataRow()
                {
                    Values = new Dictionary<Guid, object>(),
                    RowName = rowSheet.ToString()
                };

                foreach (var metaColumn in entityData.EntitiesMetadata)
                {
                    // Empty cells give null, so a row typed in by hand without a hash gets a null
                    // last value.
                    string column = cells[metaColumn.ColumnName + rowSheet].Value?.ToString();
                    
                    // Adding values in metadata order puts the VirtualHash value last, which
                    // GetStatusRow relies on. A duplicate GuidAttribute in the configuration would
                    // throw here.
                    itemEntity.Values.Add(metaColumn.GuidAttribute, column);
                }

                itemEntity.Status = GetStatusRow(itemEntity);

                entityData.EntitiesDataRows.Add(itemEntity);
            }

            return entityData;
        }

        /// <summary>
        /// Verificates the environment.
        /// 
        /// </summary>
        /// <param name="environmentFile">The environment file.</param>
        /// <exception cref="CEntityUpdateExcelException">
        /// ENTITY_UPLOAD_INVALID_ENV
        /// </exception>
        private void VerificateEnvironment(string environmentFile) 
        {
            //Verificate if entity processed and file contain same entity.
            var envType = ServiceLocator.GlobalLazyComponentForLegacyCode<IBusinessEnvironmentService>.Service.GetCurrentEnvironment().EnvType;

            if (environmentFile != envType.ToString())
            {
                throw new CEntityUpdateExcelException(BaseApplicationException.ENumberError.ENTITY_UPLOAD_INVALID_ENV, this._resourceCatalog.GetResourceOrDefault("update-entity-excel-wrongEnvironment", "Error processing the file. It is not possible to upload data between environments. As an alternative, use the data sync tool or perform a deployment."));
            }
        }

        /// <summary>
        /// Verificates the cells.
        /// 
        /// </summary>
        /// <param name="cells">The cells.</param>
        /// <returns>Same if  dont broke validation</returns>
        /// <exception cref="CEntityUpdateExcelException">
        /// ENTITY_UPLOAD_INVALID_FILE_FORMAT
        /// </exception>
        private Cells VerificationCells(Cells cells) 
        {
            if (cells.MaxDataRow > EntityUpdateExcelConstant.MAXITEMS)
            {
                throw new CEntityUpdateExcelException(BaseApplicationException.ENumberError.ENTITY_UPLOAD_INVALID_FILE_FORMAT, string.Format(_resourceCatalog.GetResourceOrDefault("update-entity-excel-maximumrowssupported", "The maximum number of rows in the Excel file ({0}) has been exceeded"), EntityUpdateExcelConstant.MAXITEMS));
            }
            return cells;
        }

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <param name="entityDataRow">The entity data row.</param>
        /// <returns></returns>
        private static PrireNor.Web.Interfaces.Entities.Model.Excel.EntityDataStatus GetStatusRow(PrireNor.Web.Interfaces.Entities.Model.Excel.EntityDataRow entityDataRow)
        {
            if (entityDataRow.Values.Last().Value?.ToString() != DataExcelHelper.GetHash((Dictionary<Guid, object>)entityDataRow.Values))
            {
                if (entityDataRow.Values.Last().Value == null)
                    return PrireNor.Web.Interfaces.Entities.Model.Excel.EntityDataStatus.Create;

                return PrireNor.Web.Interfaces.Entities.Model.Excel.EntityDataStatus.Update;
            }
            return PrireNor.Web.Interfaces.Entities.Model.Excel.EntityDataStatus.None;
        }

        /// <summary>
        /// Verificates the excel file.
        /// </summary>
        /// <param name="memStream">The mem stream.</param>
        /// <exception cref="CEntityUpdateExcelException">
        /// ENTITY_UPLOAD_INVALID_FILE_FORMAT
        /// or
        /// ENTITY_UPLOAD_INVALID_ENV
        /// or
        /// ENTITY_UPLOAD_INVALID_SHEET_NAME
        /// </exception>
        private Workbook VerificateExcelFile(MemoryStream memStream)
        {
            // The format is detected from the content before the workbook is loaded, so a file
            // with any other format is refused whatever its name.
            var isTypeFile = FileFormatUtil.DetectFileFormat(memStream);
            if (FileFormatUtil.LoadFormatToExtension(isTypeFile.LoadFormat) != EntityUpdateExcelConstant.EXCELEXTENSION) // this type is the onlny suppported.
            {
                throw new CEntityUpdateExcelException(BaseApplicationException.ENumberError.ENTITY_UPLOAD_INVALID_FILE_FORMAT,
                    this._resourceCatalog.GetResource(ProcessorExcelFile.EnUsCulture, "update-entity-excel-filetypeisnotsupported"));
            }

            // Checks both the sheet count and, below, the sheet names and order that
            // CreateEntitiesDataWorkBook produces.
            Workbook workbook = new Workbook(memStream);

            //File should contain only three worksheets.
            if (workbook.Worksheets.Count != EntityUpdateExcelConstant.NUMBERWORKSHEETS)
            {
                throw new CEntityUpdateExcelException(BaseApplicationException.ENumberError.ENTITY_UPLOAD_INVALID_ENV, 
                    this._resourceCatalog.GetResource(ProcessorExcelFile.EnUsCulture, "update-entity-excel-filecontainsdiferentsheets"));
            }

            //File should contain specific names for worksheet
            if (workbook.Worksheets[0].Name != EntityUpdateExcelConstant.NAMEWORKSHEETDATA || 
                workbook.Worksheets[1].Name != EntityUpdateExcelConstant.NAMEWORKSHEETCONFIGURATION ||
                workbook.Worksheets[2].Name != EntityUpdateExcelConstant.NAMEWORKSHEETLIST)
            {
                throw new CEntityUpdateExcelException(BaseApplicationException.ENumberError.ENTITY_UPLOAD_INVALID_SHEET_NAME, 
                    this._resourceCatalog.GetResource(ProcessorExcelFile.EnUsCulture, "update-entity-excel-filecontainsnamewrong"));
            }

            return workbook;
        }

        /// <summary>
        /// Gets the configuration form excel file.
        /// 
        /// </summary>
        /// <param name="worksheet">The worksheet.</param>
        /// <returns>Entity Data wirh config</returns>
        private PrireNor.Web.Interfaces.Entities.Model.Excel.EntityData GetConfigurationFormExcelFile(Worksheet worksheet)
        {
            //Create Master container.
            var entityData = new PrireNor.Web.Interfaces.Entities.Model.Excel.EntityData()
            {
                EntitiesDataRows = new List<PrireNor.Web.Interfaces.Entities.Model.Excel.EntityDataRow>(),
                EntitiesMetadata = new List<PrireNor.Web.Interfaces.Entities.Model.Excel.EntityMetadataColumn>(),
                EntitiesReference = new List<PrireNor.Web.Interfaces.Entities.Model.Excel.EntityReference>()
            };

            var cells = worksheet.Cells;
            //set configuration of file.
            entityData.GuidEntity = new Guid(cells["B1"].Value.ToString());
            entityData.NameEntity = cells["B2"].Value.ToString();
            entityData.Environment = cells["B5"].Value.ToString();

            //Metadata attibutes. Gets from column Header until the last value.
            for (int rowSheet = 1;
                rowSheet <= cells.MaxRow &&
                !string.IsNullOrEmpty(cells[rowSheet, 3].Value?.ToString()); rowSheet++) //MAGIC NUMBER COLUMNS START METADATA
            {
                entityData.EntitiesMetadata.Add(new PrireNor.Web.Interfaces.Entities.Model.Excel.EntityMetadataColumn()
                {
                    DisplayName = cells[rowSheet, 3].Value.ToString(),
                    NameAttribute = cells[rowSheet, 4].Value.ToString(),
                    ColumnName = cells[rowSheet, 5].Value.ToString(),
                    GuidAttribute = new Guid(cells[rowSheet, 6].Value.ToString()),
                    GuidRelatedEntity = new Guid(cells[rowSheet, 7].Value.ToString()),
                    Type = cells[rowSheet, 8].Value?.ToString(),
                    Format = cells[rowSheet, 10].Value?.ToString()
                });
            }
            return entityData;
        }

        /// <summary>
        /// Extracts the file from request.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        private byte[] ExtractFileFromRequest(ref HttpContext context)
        {
            if (context.Request.Files.Count > 0)
            {
                var bytes = new byte[context.Request.Files[0].ContentLength];
                // Read is repeated until the buffer is full or the stream ends.
                Prirenor.UtilCommon.UtilCommons.FillBuffer(context.Request.Files[0].InputStream, bytes);
                return bytes;
            }

            return null;
        }

        #endregion
    }

    /// <summary>
    /// Static Class with Constant.
    /// </summary>
    public class EntityUpdateExcelConstant 
    {
        /// <summary>
        /// The simbol traduced by nil.
        /// </summary>
        public const string WILDCARD = "<null>";

        /// <summary>
        /// The maximum entries permitted.
        /// </summary>
        public const int MAXITEMS = 200000;

        /// <summary>
        /// The numbers if entries to show in log.
        /// </summary>
        public const int NUMBERENTRIESTOLOG = 10;

        /// <summary>
        /// The arraylist horizontal property.
        /// </summary>
        public const bool HORIZONTAL = false;

        /// <summary>
        /// The name column hash.
        /// </summary>
        public const string NAMEHASHCOLUMN = "VirtualHash";

        /// <summary>
        /// The value column hash.
        /// </summary>
        public const string VALUEHASHCOLUMN = "BizKey";

        /// <summary>
        /// The name worksheet data.
        /// </summary>
        public const string NAMEWORKSHEETDATA = "Data";
        /// <summary>
        /// The name worksheet configuration.
        /// </summary>
        public const string NAMEWORKSHEETCONFIGURATION = "Configuration";

        /// <summary>
        /// The name worksheet list.
        /// </summary>
        public const string NAMEWORKSHEETLIST = "List";

        /// <summary>
        /// The extesion filename.
        /// </summary>
        public const string EXCELEXTENSION = ".xlsx";

        /// <summary>
        /// The numbers of worksheets supported.
        /// </summary>
        public const int NUMBERWORKSHEETS = 3;

        /// <summary>
        /// The width of the cell.
        /// </summary>
        public const int WIDTHCELL = 45;

        /// <summary>
        /// The size of the font.
        /// </summary>
        public const int FONTSIZE = 10;

        /// <summary>
        /// The name of the font.
        /// </summary>
        public const string FONTNAME = "Calibri";

        /// <summary>
        /// The name of the protection.
        /// </summary>
        public const string NAMEPROTECTION = "654321";
    }

    /// <summary>
    /// Static Class with Static ReadOnly member.
    /// </summary>
    internal class GuidCollection
    {
        /// <summary>
        /// The [pakey]id guid.
        /// </summary>
        public static readonly Guid GuidId = new Guid("17f5d457-9809-4507-8a65-407e80441325");
        /// <summary>
        /// The [pakey]id guid2.
        /// </summary>
        public static readonly Guid GuidId2 = new Guid("6750bb47-4017-4c87-8a3a-e0df79090240");

        /// <summary>
        /// The DSLB guid.
        /// </summary>
        public static readonly Guid DslbGuid = new Guid("eea6307c-c691-4d88-8365-12d222960cb2");

        /// <summary>
        /// The business key guid.
        /// </summary>
        public static readonly Guid BizKeyGuid = new Guid("dda6307c-c691-4d88-8365-12d222960cb2");

        /// <summary>
        /// The virtual id of virtual hash.
        /// </summary>
        public static readonly Guid VirtualId = new Guid("81c21c5f-a5be-4e7d-b89e-2749db5d68f2");

        /// <summary>
        /// The virtual columns from database.
        /// </summary>
        public static readonly List<Guid> VirtualColumns = new List<Guid>() { GuidId, DslbGuid, BizKeyGuid, VirtualId };

        /// <summary>
        /// The WFUSER guid.
        /// </summary>
        public static readonly Guid GuidWfuser = new Guid("35E453A0-755D-4171-80ED-F2618B092EDE");

        /// <summary>
        /// The entity system with list gets all entities reference.
        /// </summary>
        public static readonly List<System.Guid> entitySystemWithList = new List<System.Guid> {
                System.Guid.Parse("1c1a30c1-9141-42cc-ad53-c22cd7b22c62"), //WFUSER

                System.Guid.Parse("d4921485-c35b-44d0-ad14-70d8fd216a4a"), //WFROLE

                System.Guid.Parse("cdd02314-b635-4553-b2ab-7e6e77190a0e") //ARCHIVE
        };

        /// <summary>
        /// The entity system forbidden to be changed.
        /// 
        /// Describes which entities cannot be modified for security
        /// reasons, but they will appear as references.
        /// </summary>
        public static readonly List<System.Guid> entitySystem = new List<System.Guid> {
                System.Guid.Parse("d20f5e67-2e44-4fc7-b248-bf8d6daa07fc"), //EXTERNALEVENTLOG

                System.Guid.Parse("49f928b3-9df4-423d-aded-1fdb994a030e"), //INPUT

                System.Guid.Parse("3bc34803-2a0e-40d8-b94b-a43b4531be98"), //OUTPUT

                System.Guid.Parse("0d76e352-63a8-46a3-b948-56e5ca2e7cf6"), //JOBCOMMANDIN

                System.Guid.Parse("a83814f3-c530-4906-86cb-e0ea8f083ea2"), //JOBCOMMANDOUT

                System.Guid.Parse("8d1d1348-10a7-4043-b3d0-3276d59199ed"), //JOBSTATUS

                System.Guid.Parse("977a30ae-914f-42cc-a453-bf26d7b72c69"), //WFTIMER

                System.Guid.Parse("1c1a30c1-9141-42cc-ad53-c22cd7b22c62"), //WFUSER

                System.Guid.Parse("d4921485-c35b-44d0-ad14-70d8fd216a4a"), //WFROLE

                System.Guid.Parse("cdd02314-b635-4553-b2ab-7e6e77190a0e") //ARCHIVE
        };
    }
}
