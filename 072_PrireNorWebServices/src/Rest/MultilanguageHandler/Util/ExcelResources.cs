/*
 * Builds localization workbooks and reads them back. Resources go to one protected sheet per
 * selected category, entity localizations to one sheet with hidden Guid columns, and user profiles
 * to a plain sheet; each workbook is returned as XLSX bytes. Uploads take the first posted file,
 * load it with Aspose.Cells, and parse either per-sheet resources keyed by the category stored in
 * E1, or entity resources grouped by the Guid in column E. Export unlocks only the "New Value"
 * column and hides the identifier columns, which import reads back, so both sides must keep the
 * same column positions. Every style starts from row 0's style.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.PAL.XPath.FileManager;
using Aspose.Cells;

using PrireNor.Web.Services.Rest.MultilanguageHandler.Model;
using PrireNor.Web.Services.Rest.MultilanguageHandler.Model.ValueObject;
using Prirenor.Interfaces.Multilanguage.Model;
using PrireNor.Defs;
using PrireNor.Resources;
using System.Drawing;
using System.Web;
using System.IO;
using PrireNor.Web.Interfaces.Rest.Multilanguage;
using PrireNor.Web.Interfaces.User.Model;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon.Licenses;
using Range = Aspose.Cells.Range;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Services.Rest.MultilanguageHandler.Util
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class ExcelResources : IExcelResources
    {
        #region Constants

        /// <summary>
        /// Width given to each of the first xPosition columns in SytleToHeader.
        /// </summary>
        const int WIDTHCELL = 75;
        const int FONTSIZE = 10;
        const string FONTNAME = "Calibri";

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelResources"/> class.
        /// </summary>
        public ExcelResources()
        {
            // The document generator license is applied on every construction, before any workbook
            // method of the instance can run.
            LicenseManager.Instance.LicenseDocumentGeneratorComponent();
        }

        /// <summary>
        /// Creates the excel file.
        /// </summary>
        /// <param name="resources">The resources.</param>
        /// <returns></returns>
        public byte[] CreateExcelFile(IList<Resource> resources, List<string> elements)
        {
            // A null or empty list raises CResourceException rather than producing an empty
            // workbook; elements is not checked here.
            if (resources == null || resources.Count == 0)
            {
                throw new CResourceException(BaseApplicationException.ENumberError.NoMultilanguageResourcesFoundForCurrentCulture, "No Resources available");
            }
            return SaveExcelOutputUtil.GetExcelXLSXFileBytes(CreateWorkBook(resources, elements));
        }

        /// <summary>
        /// Returns one entry per sheet whose E1 cell holds a category, mapped to the resources
        /// whose new value was filled in.
        /// </summary>
        public Dictionary<string, List<Resource>> UploadFile(HttpContext httpContext)
        {
            byte[] data = ExtractFileFromRequest(ref httpContext);
            Dictionary<string, List<Resource>> resultList = GetFileContent(ref data);

            return resultList;
        }

        #region Private methods

        /// <summary>
        /// Creates the work book.
        /// </summary>
        /// <param name="rows">The rows.</param>
        /// <returns></returns>
        private Workbook CreateWorkBook(IList<Resource> rows, List<string> elementsSelected)
        {
            // Sheet j+1 is inserted only at the end of iteration j, so workbook.Worksheets[j] is
            // the sheet just added when the loop reaches j.
            Workbook workbook = SaveExcelOutputUtil.BuildExcelXLSXWorkbook();

            SetGlobalStyle(workbook);

            if (rows != null)
            {
                //Creating sheets and filling data
                for (int j = 0; j < elementsSelected.Count; j++)
                {
                    // i is the next free row in the sheet; index counts the groups written so far
                    // and drives the alternating shading.
                    int i = 0;
                    int index = 0;
                    // Spaces are stripped so the name matches Resource.Category with spaces
                    // stripped in GetElements, for example "Work Portal" becomes "WorkPortal".
                    string category = elementsSelected[j].Replace(" ", "");
                    List<ExcelRowVO> elements = GetElements(rows, category);

                    Worksheet sheet = workbook.Worksheets[j];
                    Cells cells = sheet.Cells;

                    //To show name category
                    sheet.Cells["E1"].PutValue(category);

                    sheet.Name = getSheetName(category);
                    if (elements.Count > 0)
                    {
                        // One pass for each distinct Id, taking the first row of each group. Rows
                        // sharing an Id are written together, so Ids A, B, A produce a block of
                        // two A rows followed by one B row.
                        foreach (var item in elements.GroupBy(x => x.Id).Select(y => y.First()))
                        {
                            var elementsByCategory = GetElements(elements, item);

                            // The header row is written only on the first call, when i is 0.
                            // Tracing a first group of 3 rows: header in row 0 and data in rows
                            // 1-3; i then becomes 1, the style covers rows 1-3, and i ends at 4
                            // for the next group.
                            cells.ImportCustomObjects(elementsByCategory, new string[] { "Key", "Value", "New Value", "Uri" }, i == 0, i, 0,
                            elementsByCategory.Count, false, "dd/mm/yyyy", false);

                            if (i == 0)
                            {
                                i++;
                            }
                            // Shades three columns (A-C) of the group's rows; shading alternates
                            // by group through index parity.
                            ApplyStyleRowsElements(i, index, cells, elementsByCategory.Count, 3);
                            index++;

                            i += elementsByCategory.Count;
                        }
                    }

                    // These labels overwrite the header cells written by the first import, and
                    // filtering is limited to the three visible data columns.
                    sheet.AutoFilter.Range = "A1:C1";
                    sheet.Cells["A1"].PutValue("Key");
                    sheet.Cells["B1"].PutValue("Current Value");
                    sheet.Cells["C1"].PutValue("New Value");

                    // Sets the width and header style over five columns, A through E, including
                    // the hidden Uri and category columns.
                    SytleToHeader(sheet, cells, 5);
                    // Column C is the only column unlocked before the sheet is protected, so it is
                    // the only editable one. The Locked flag restricts ApplyStyle to the lock
                    // property, which leaves the column's other formatting untouched.
                    var styleExcel = sheet.Cells.Columns[2].Style;
                    styleExcel.IsLocked = false;
                    var styleFlag = new StyleFlag();
                    styleFlag.Locked = true;
                    sheet.Cells.Columns[2].ApplyStyle(styleExcel, styleFlag);
                    sheet.Protect(ProtectionType.All);
                    sheet.Protection.AllowFiltering = true;
                    // Hides D (Uri) and E (category), which GetFileContent reads back from column
                    // indexes 3 and 4.
                    cells.HideColumns(3, 2);
                    // Adds the sheet for the next category at position j+1.
                    if (elementsSelected.Count > (j + 1))
                    {
                        workbook.Worksheets.Insert((j + 1), SheetType.Worksheet);
                    }
                }


            }

            return workbook;
        }

        /// <summary>
        /// Styles totalRows rows starting at row index across totalColumns columns. An even
        /// rowNumber gets the bordered base style and an odd one the grey row style, so consecutive
        /// groups alternate.
        /// </summary>
        private void ApplyStyleRowsEntity(int index, int rowNumber, Cells cells, int totalRows, int totalColumns)
        {
            if (rowNumber % 2 == 0)
            {
                ApplyStyle(GetBaseStyle(cells), cells.CreateRange(index, 0, totalRows, totalColumns));
            }
            else
            {
                ApplyStyle(GetRowStyle(cells), cells.CreateRange(index, 0, totalRows, totalColumns));
            }
        }

        /// <summary>
        /// Behaves exactly like ApplyStyleRowsEntity; here rowNumber is the group counter of a
        /// resource sheet.
        /// </summary>
        private void ApplyStyleRowsElements(int index, int rowNumber, Cells cells, int totalRows, int totalColumns)
        {

            if (rowNumber % 2 == 0)
            {
                ApplyStyle(GetBaseStyle(cells), cells.CreateRange(index, 0, totalRows, totalColumns));
            }
            else
            {
                ApplyStyle(GetRowStyle(cells), cells.CreateRange(index, 0, totalRows, totalColumns));
            }
        }

        /// <summary>
        /// Returns copies of the rows that share item's Id, ordered by Key and then Value, with
        /// NewValue reset to an empty string.
        /// </summary>
        private static List<ExcelRowVO> GetElements(List<ExcelRowVO> elementsByCategory, ExcelRowVO item)
        {

            return elementsByCategory.Where(resource => resource.Id == item.Id).OrderBy(resource => resource.Key).ThenBy(resource => resource.Value).Select(resource =>
                   new ExcelRowVO
                   {
                       Uri = resource.Uri,
                       Key = resource.Key,
                       Value = resource.Value,
                       Id = resource.Id,
                       NewValue = ""
                   }).ToList();
        }

        /// <summary>
        /// Gives the first xPosition columns the fixed WIDTHCELL width and applies the header style
        /// to row 0 across those columns.
        /// </summary>
        private void SytleToHeader(Worksheet sheet, Cells cells, int xPosition)
        {

            //Set width to columns
            for (int i = 0; i < xPosition; i++)
            {
                sheet.Cells.Columns[i].Width = WIDTHCELL;
            }

            ApplyStyle(GetHeaderStyle(cells), cells.CreateRange(0, 0, 1, xPosition));

        }


        /// <summary>
        /// Gets the elements.
        /// </summary>
        /// <param name="rows">The rows.</param>
        /// <param name="category">The category.</param>
        /// <returns></returns>
        private static List<ExcelRowVO> GetElements(IList<Resource> rows, string category)
        {

            // Compares categories with spaces removed and with a case-sensitive Equals. Field
            // becomes Key, and Id comes from GetIdResource so that rows sharing a leading Guid
            // group together.
            return rows.Where(resource => resource.Category.Replace(" ", "").Equals(category)).Select(resource =>
                 new ExcelRowVO
                 {
                     Uri = resource.Uri,
                     Key = resource.Field,
                     Value = resource.Value,
                     Id = GetIdResource(resource),
                     NewValue = ""
                 }).ToList();
        }

        /// <summary>
        /// Gets the id resource.
        /// </summary>
        /// <param name="resource">The resource.</param>
        /// <returns></returns>
        private static string GetIdResource(Resource resource)
        {
            // A Uri longer than 36 characters that starts with a valid Guid yields that Guid in
            // standard hyphenated text. Any other Uri, including one exactly 36 characters long,
            // is returned whole. For example, a Guid followed by "/title" yields only the Guid
            // text.
            Guid id = Guid.Empty;


            if (resource.Uri.Length > 36)
            {
                if (!Guid.TryParse(resource.Uri.Substring(0, 36), out id))
                {
                    return resource.Uri;
                }
                return id.ToString();

            }
            else
            {
                return resource.Uri;
            }

        }


        /// <summary>
        /// Sets the global style.
        /// </summary>
        /// <param name="workbook">The workbook.</param>
        private static void SetGlobalStyle(Workbook workbook)
        {
            // The workbook default is Calibri 10 with wrapped text and vertical centering; the
            // per-range styles below are applied on top of it.
            var defaultStyle = workbook.CreateStyle();
            defaultStyle.Font.Name = FONTNAME;
            defaultStyle.Font.Size = FONTSIZE;
            defaultStyle.IsTextWrapped = true;
            defaultStyle.VerticalAlignment = TextAlignmentType.Center;
            workbook.DefaultStyle = defaultStyle;
        }

        /// <summary>
        /// Gets the name of the sheet.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <returns></returns>
        string getSheetName(string category)
        {
            // Keeps the text after the first '.', so "Forms.Labels" becomes "Labels". Names of 31
            // or more characters are cut to 30, which keeps them within Excel's 31-character
            // sheet-name limit.
            string name = "";
            int position = category.IndexOf('.');

            if (position != -1)
            {
                name = category.Substring(position + 1);
            }
            else
            {
                name = category;
            }

            //if has more than 30 characters, we must truncate the result.
            if (name.Length >= 31)
            {
                name = name.Substring(0, 30);
            }

            return name;
        }

        #endregion

        /// <summary>
        /// A null or empty list raises CResourceException rather than producing an empty workbook.
        /// </summary>
        public byte[] CreateEntitiesExcelFile(List<ParameterEntityLocalization> entities)
        {
            if (entities == null || entities.Count == 0)
            {
                throw new CResourceException(BaseApplicationException.ENumberError.NoMultilanguageResourcesFoundForCurrentCulture, "No Entities available");
            }

            return SaveExcelOutputUtil.GetExcelXLSXFileBytes(CreateEntitiesWorkBook(entities));

        }


        /// <summary>
        /// Reads the first posted file and rebuilds one ParameterEntityLocalization for each run of
        /// rows that share the Guid in column E.
        /// </summary>
        public List<ParameterEntityLocalization> UploadEntitiesFile(HttpContext httpContext)
        {
            byte[] data = ExtractFileFromRequest(ref httpContext);
            List<ParameterEntityLocalization> resultList = GetEntityFileContent(ref data);

            return resultList;
        }


        private Workbook CreateEntitiesWorkBook(List<ParameterEntityLocalization> rows)
        {
            // Everything goes on one sheet. Each GuidEntityValue group of each entity is written
            // as a contiguous block, and i alternates shading across all blocks of all entities.
            Workbook workbook = SaveExcelOutputUtil.BuildExcelXLSXWorkbook();

            SetGlobalStyle(workbook);

            if (rows != null)
            {

                Worksheet sheet = workbook.Worksheets[0];
                Cells cells = sheet.Cells;

                sheet.Name = getSheetName("Entities");

                int index = 0;
                int i = 0;
                foreach (ParameterEntityLocalization entity in rows)
                {
                    List<List<ExcelEntityRowVO>> resources = GetEntityResource(entity);
                    foreach (var resource in resources)
                    {
                        if (resource.Count > 0)
                        {
                            // Eight columns are written: Entity, Attrib, Value and NewValue, then
                            // the four Guids in E-H. GetEntityFileContent reads those Guids back
                            // from indexes 4-7 and the new value from index 3. The header is
                            // written only when index is 0, using the same row bookkeeping as the
                            // resource sheets.
                            cells.ImportCustomObjects(resource, new string[] { "Entity", "Attrib", "Value", "NewValue", "GuidEntity", "GuidAttrib", "GuidEntityValue", "GuidResource" }, index == 0, index, 0,
                        resource.Count, false, "dd/mm/yyyy", false);
                            if (index == 0)
                            {
                                index++;
                            }

                            ApplyStyleRowsEntity(index, i, cells, resource.Count, 8);
                            i++;
                            index += resource.Count;
                        }
                    }
                }

                // These labels overwrite the imported property names in the four visible header
                // cells.
                sheet.AutoFilter.Range = "A1:D1";
                sheet.Cells["A1"].PutValue("Entity");
                sheet.Cells["B1"].PutValue("Attribute");
                sheet.Cells["C1"].PutValue("Current Value");
                sheet.Cells["D1"].PutValue("New Value");

                SytleToHeader(sheet, cells, 8);
                // Only column D (New Value) stays unlocked after protection; the Guid columns E-H
                // are then hidden.
                var styleExcel = sheet.Cells.Columns[3].Style;
                styleExcel.IsLocked = false;
                var styleFlag = new StyleFlag();
                styleFlag.Locked = true;
                sheet.Cells.Columns[3].ApplyStyle(styleExcel, styleFlag);
                sheet.Protect(ProtectionType.All);
                sheet.Protection.AllowFiltering = true;
                cells.HideColumns(4, 4);

            }

            return workbook;
        }

        /// <summary>
        /// Groups the entity's resources by GuidEntityValue in order of first appearance and sorts
        /// each group by GuidAttrib; sorting by GuidEntityValue inside a group has no effect. Every
        /// row is stamped with the entity's own GuidEntity and Name.
        /// </summary>
        private static List<List<ExcelEntityRowVO>> GetEntityResource(ParameterEntityLocalization parameterEntityLocalization)
        {

            List<List<ExcelEntityRowVO>> lstResource = new List<List<ExcelEntityRowVO>>();
            IEnumerable<EntityResource> guidValueEntityRecords = parameterEntityLocalization.Resources.GroupBy(x => x.GuidEntityValue).Select(y => y.First());

            foreach (var item in guidValueEntityRecords)
            {
                lstResource.Add(parameterEntityLocalization.Resources.Where(resource => resource.GuidEntityValue == item.GuidEntityValue).OrderBy(resource => resource.GuidEntityValue).ThenBy(resource => resource.GuidAttrib).Select(resource =>
                     new ExcelEntityRowVO
                     {
                         GuidEntity = parameterEntityLocalization.GuidEntity,
                         Attrib = resource.Attrib,
                         Value = resource.Value,
                         GuidResource = resource.GuidResource,
                         GuidEntityValue = resource.GuidEntityValue,
                         GuidAttrib = resource.GuidAttrib,
                         Entity = parameterEntityLocalization.Name,
                         NewValue = ""
                     }).ToList());

            }
            return lstResource;
        }


        /// <summary>
        /// Null users is not rejected here: CreateUsersWorkBook then returns a workbook with no
        /// rows or headers.
        /// </summary>
        public byte[] CreateExcelUserFile(List<UserProfileReportVO> users)
        {

            return SaveExcelOutputUtil.GetExcelXLSXFileBytes(CreateUsersWorkBook(users));
        }
        private Workbook CreateUsersWorkBook(List<UserProfileReportVO> rows)
        {
            Workbook workbook = SaveExcelOutputUtil.BuildExcelXLSXWorkbook();

            SetGlobalStyle(workbook);

            if (rows != null)
            {

                Worksheet sheet = workbook.Worksheets[0];
                Cells cells = sheet.Cells;
                // The resource catalog supplies the header captions below.
                var resourcesCatalog = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service;

                sheet.Name = "Users";

                int index = 0;
                int i = 0;
                foreach (var user in rows)
                {
                    // Each user is imported as its own one-item list, so index advances by one row
                    // per user and the shading alternates on every row.
                    List<UserProfileReportVO> users = new List<UserProfileReportVO>();


                    users.Add(user);
                    if (users.Count > 0)
                    {
                        cells.ImportCustomObjects(users, new string[] { "Domain", "UserName", "FullName", "Email" }, index == 0, index, 0,
                    users.Count, false, "", false);
                        if (index == 0)
                        {
                            index++;
                        }

                        ApplyStyleRowsEntity(index, i, cells, users.Count, 4);
                        i++;
                        index += users.Count;
                    }
                }

                sheet.AutoFilter.Range = "A1:D1";
                // Header captions come from the resource catalog by key and replace the imported
                // property names.
                sheet.Cells["A1"].PutValue(resourcesCatalog.GetResource("workportal-widget-admin-users-requests-table-titles-domain"));
                sheet.Cells["B1"].PutValue(resourcesCatalog.GetResource("workportal-widget-admin-users-requests-table-titles-username"));
                sheet.Cells["C1"].PutValue(resourcesCatalog.GetResource("workportal-widget-activity-log-table-title-fullname"));
                sheet.Cells["D1"].PutValue(resourcesCatalog.GetResource("workportal-widget-admin-users-requests-titles-email-text"));

                // This sheet gets header styling across A-D and auto-fit widths, but no protection
                // or hidden columns.
                ApplyStyle(GetHeaderStyle(cells), cells.CreateRange(0, 0, 1, 4));
                sheet.AutoFitColumns();
            }

            return workbook;
        }
        #region Local methods
        /// <summary>
        /// Reads only the first posted file into a buffer sized by ContentLength. It returns null
        /// when nothing was posted.
        /// </summary>
        private byte[] ExtractFileFromRequest(ref HttpContext context)
        {
            HttpPostedFile file = null;
            if (context.Request.Files.Count > 0)
            {
                file = context.Request.Files[0];
                byte[] fileData = new byte[file.ContentLength];
                Prirenor.UtilCommon.UtilCommons.FillBuffer(file.InputStream, fileData);
                return fileData;
            }
            else
                return null;
        }

        /// <summary>
        /// The bytes are copied into a MemoryStream that is rewound to the start so the Workbook
        /// reads from the beginning. Dictionary.Add throws if two sheets carry the same category in
        /// E1.
        /// </summary>
        private static Dictionary<string, List<Resource>> GetFileContent(ref byte[] data)
        {
            MemoryStream stream = new MemoryStream();
            Dictionary<string, List<Resource>> resultList = new Dictionary<string, List<Resource>>();

            stream.Write(data, 0, data.Length);
            stream.Seek(0, SeekOrigin.Begin);

            Workbook workBook = new Workbook(stream);

            foreach (Worksheet sheet in workBook.Worksheets)
            {
                Cells cells = sheet.Cells;
                List<Resource> resources = new List<Resource>();
                string category = ((cells["E1"].Value ?? "").ToString());
                if (!string.IsNullOrEmpty(category))
                {
                    // Row 0 is the header and is skipped. A row is kept only when both column D
                    // (Uri) and column C (New Value) are non-empty, so rows left unedited are
                    // dropped.
                    for (int row = 1; row <= cells.MaxDataRow; row++)
                    {
                        if (!string.IsNullOrEmpty(Convert.ToString(cells[row, 3].Value))
                            && !string.IsNullOrEmpty(Convert.ToString(cells[row, 2].Value)))
                        {
                            // Value takes the edited text from column C and Uri takes column D.
                            // Key reads column index 1, or an empty string when that cell is
                            // empty.
                            resources.Add(new Resource
                                {
                                    Uri = cells[row, 3].Value.ToString(),
                                    Key = (cells[row, 1].Value ?? "").ToString(),
                                    Value = cells[row, 2].Value.ToString()
                                });
                        }
                    }

                    resultList.Add(category, resources);
                }
            }

            return resultList;
        }

        /// <summary>
        /// Reads only the first worksheet. Each Guid is parsed with the Guid constructor, which
        /// throws FormatException on text that is not a Guid, starting with cell E2.
        /// </summary>
        private List<ParameterEntityLocalization> GetEntityFileContent(ref byte[] data)
        {
            MemoryStream stream = new MemoryStream();
            List<ParameterEntityLocalization> resultList = new List<ParameterEntityLocalization>();

            stream.Write(data, 0, data.Length);
            stream.Seek(0, SeekOrigin.Begin);

            Workbook workBook = new Workbook(stream);
            Cells cells = workBook.Worksheets[0].Cells; //there is one single worksheet
            Guid guidEntityInitial = new Guid(Convert.ToString(cells[1, 4].Value));

            List<EntityResource> resources = new List<EntityResource>();
            for (int row = 1; row <= cells.MaxDataRow; row++)
            {
                // Scanning stops at the first row whose column E is empty.
                if (string.IsNullOrEmpty(((cells[row, 4].Value) ?? "").ToString()))
                {
                    break;
                }

                Guid guidEntity = new Guid(Convert.ToString(cells[row, 4].Value));

                // A change of Guid in column E closes the current run. For E values X, X, Y, the X
                // entity is emitted with rows 1-2 when row 3 is reached, and Y is added after the
                // loop.
                if (guidEntityInitial != guidEntity)
                {
                    resultList.Add(new ParameterEntityLocalization
                    {
                        Resources = resources,
                        GuidEntity = guidEntityInitial,
                        LocalizedRecordCount = resources.Count
                    });

                    guidEntityInitial = new Guid(Convert.ToString(cells[row, 4].Value));

                    resources = new List<EntityResource>();
                }
                // Rows with an empty New Value still take part in grouping but add no resource, so
                // LocalizedRecordCount counts only edited rows.
                if (!string.IsNullOrEmpty(Convert.ToString(cells[row, 3].Value)))
                {
                    resources.Add(new EntityResource
                    {
                        GuidAttrib = new Guid(Convert.ToString(cells[row, 5].Value)),
                        GuidEntityValue = new Guid(Convert.ToString(cells[row, 6].Value)),
                        GuidResource = new Guid(Convert.ToString(cells[row, 7].Value)),
                        Value = ((cells[row, 3].Value) ?? "").ToString()
                    });
                }
            }

            // The last run is added only if no entry with the same Guid was emitted earlier.
            if (!resultList.Exists(a => a.GuidEntity == guidEntityInitial))
            {
                resultList.Add(new ParameterEntityLocalization
                {
                    Resources = resources,
                    GuidEntity = guidEntityInitial,
                    LocalizedRecordCount = resources.Count
                });
            }

            return resultList;
        }

        #endregion
        #region Style

        #region Base Style

        /// <summary>
        /// Applies the style.
        /// </summary>
        /// <param name="style">The style.</param>
        /// <param name="range">The range.</param>
        private void ApplyStyle(Style style, Range range)
        {
            // StyleFlag.All makes every property of the style apply to the range.
            StyleFlag flag = new StyleFlag();
            flag.All = true;
            range.ApplyStyle(style, flag);
        }

        /// <summary>
        /// Gets the row style.
        /// </summary>
        /// <param name="cells">The cells.</param>
        /// <returns></returns>
        private Style GetRowStyle(Cells cells)
        {
            // Adds a light grey fill and black font on top of the base style; this is the style
            // used for odd-numbered groups.
            var style = GetBaseStyle(cells);

            style.ForegroundColor = Color.FromArgb(211, 211, 211);
            style.Font.Color = Color.Black;
            return style;
        }

        /// <summary>
        /// Gets the base style.
        /// </summary>
        /// <param name="cells">The cells.</param>
        /// <returns></returns>
        private Style GetBaseStyle(Cells cells)
        {
            // Starts from row 0's style and adds thin borders on all four sides, a solid pattern,
            // vertical centering and wrapped text.
            var baseStyle = cells.GetRow(0).Style;

            baseStyle.Borders[BorderType.LeftBorder].LineStyle = CellBorderType.Thin;
            baseStyle.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;
            baseStyle.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
            baseStyle.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
            baseStyle.Pattern = BackgroundType.Solid;
            baseStyle.VerticalAlignment = TextAlignmentType.Center;
            baseStyle.IsTextWrapped = true;

            return baseStyle;
        }

        /// <summary>
        /// Gets the header style.
        /// </summary>
        /// <param name="cells">The cells.</param>
        /// <returns></returns>
        private Style GetHeaderStyle(Cells cells)
        {
            // Starts from row 0's style and adds a bold white font of size FONTSIZE, thin borders,
            // horizontal centering and a solid dark grey fill.
            var baseStyle = cells.GetRow(0).Style;

            baseStyle.Font.IsBold = true;
            baseStyle.Font.Size = FONTSIZE;
            baseStyle.Font.Color = Color.White;
            baseStyle.Borders[BorderType.LeftBorder].LineStyle = CellBorderType.Thin;
            baseStyle.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;
            baseStyle.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
            baseStyle.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
            baseStyle.HorizontalAlignment = TextAlignmentType.Center;
            baseStyle.Pattern = BackgroundType.Solid;
            baseStyle.ForegroundColor = Color.FromArgb(169, 169, 169);

            return baseStyle;
        }
        #endregion

        #endregion
    }
}
