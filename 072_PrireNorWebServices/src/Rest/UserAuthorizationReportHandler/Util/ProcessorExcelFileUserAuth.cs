/*
 * Builds spreadsheet reports of user authorizations with Aspose.Cells and returns them as file
 * bytes through SaveExcelOutputUtil. Each public generator either writes a placeholder sheet when
 * there are no user records, or fills sheet 0 with one row of profile fields per user. The
 * active-user report then appends Groups, Roles and Stakeholders sheets of Include/Exclude flags,
 * and a Pages sheet of Allowed/Denied flags under a two-row header built from a category tree.
 * Every sheet follows the same order: write the headers, compute the header depth, write data rows
 * starting at that depth, then freeze panes and put the filter on the last header row.
 * HeaderColumn trees describe the headers, and Column/Row lists carry each data row's cell values.
 */
using Aspose.Cells;
using Prirenor.Injection.Attributes;
using PrireNor.PAL.XPath.FileManager;
using PrireNor.Authorization.Model;
using PrireNor.Authorization.BL.Model;
using PrireNor.Defs.AppDomains.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Web.Services.Rest.EntityUpdateExcel.Util.Excel;

namespace PrireNor.Web.Services.Rest.UserAuthorizationReportHandler.Util
{
    /// <summary>
    /// Registered as a singleton. Its fields are set once in the constructor, and each workbook is
    /// created and filled within a single call, so nothing from one report carries over to the
    /// next.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class ProcessorExcelFileUserAuth : IProcessorExcelFileUserAuth
    {
        private readonly IResourceCatalog _resourceCatalog;
        /// <summary>
        /// Width handed to every header style call, so all header columns get the same width.
        /// </summary>
        private readonly int COLUMN_WIDTH = 25;

        public ProcessorExcelFileUserAuth(IResourceCatalog resourceCatalog)
        {
            _resourceCatalog = resourceCatalog;
        }

        /// <summary>
        /// Produces the inactive-user report. With no user records, the single sheet gets only
        /// headers and a "No data found" row; otherwise it lists each user's profile fields. Unlike
        /// GenerateExcelFile, no permission sheets are added.
        /// </summary>
        public byte[] GenerateDisableExcelFile(UserAuthorizationMetadata userAuthorizationMetadata)
        {
            var workbook = userAuthorizationMetadata.UserAuthorizations.Count == 0 ? CreateEmptyWorkBook("Inactive users") : CreateDisabledUserAuthorizationDataWorkBook(userAuthorizationMetadata);
            return SaveExcelOutputUtil.GetExcelXLSXFileBytes(workbook);
        }

        /// <summary>
        /// Produces the active-user report with the same empty fallback. A non-empty list instead
        /// yields sheet 0 plus four appended permission sheets.
        /// </summary>
        public byte[] GenerateExcelFile(UserAuthorizationMetadata userAuthorizationMetadata)
        {
            var workbook = userAuthorizationMetadata.UserAuthorizations.Count == 0 ? CreateEmptyWorkBook("Active users") : CreateUserAuthorizationDataWorkBook(userAuthorizationMetadata);
            return SaveExcelOutputUtil.GetExcelXLSXFileBytes(workbook);
        }

        /// <summary>
        /// Writes into sheet 0 rather than adding a sheet, so it needs BuildExcelXLSXWorkbook to
        /// return a workbook that already has a first sheet. The global style is set before any
        /// cells are written.
        /// </summary>
        private Workbook CreateEmptyWorkBook(string nameSheet)
        {
            var workbook = SaveExcelOutputUtil.BuildExcelXLSXWorkbook();
            StyleExcelHelper.SetGlobalStyle(workbook);
            CreateSheetEmpty(workbook, nameSheet);
            return workbook;
        }


        private Workbook CreateDisabledUserAuthorizationDataWorkBook(
            UserAuthorizationMetadata userAuthorizationMetadata)
        {
            var workbook = SaveExcelOutputUtil.BuildExcelXLSXWorkbook();
            StyleExcelHelper.SetGlobalStyle(workbook);
            CreateSheetDisabledUser(userAuthorizationMetadata, workbook);
            return workbook;
        }

        /// <summary>
        /// Sheet 0 is renamed and filled first. CreateWorksheet appends at the end, so the tab
        /// order follows the calls below: Active users, UA-Groups, UA-Roles, UA-Stakeholders,
        /// Pages.
        /// </summary>
        private Workbook CreateUserAuthorizationDataWorkBook(
            UserAuthorizationMetadata userAuthorizationMetadata)
        {
            var workbook = SaveExcelOutputUtil.BuildExcelXLSXWorkbook();
            StyleExcelHelper.SetGlobalStyle(workbook);
            CreateSheetUserEnable(userAuthorizationMetadata, workbook);
            CreateSheetGroups(userAuthorizationMetadata, workbook);
            CreateSheetRoles(userAuthorizationMetadata, workbook);
            CreateSheetStakeholders(userAuthorizationMetadata, workbook);
            CreateSheetPages(userAuthorizationMetadata, workbook);
            return workbook;
        }

        /// <summary>
        /// Unlike the flat sheets, these columns come from the "Pages" category tree: category
        /// names go on row 0 and page names on row 1. Data is filled from the flattened leaf list,
        /// so each data cell sits under the page header it was tested against. A
        /// category-over-pages tree has depth 2, so data starts at zero-based row 2, and the filter
        /// spans only the leaf count plus the two identity columns.
        /// </summary>
        private void CreateSheetPages(UserAuthorizationMetadata userAuthorizationMetadata, Workbook workbook)
        {
            var numSheet = CreateWorksheet(workbook, "Pages");
            var headers = GetHeadersGroupsFromNodes(userAuthorizationMetadata.AllNodes["Pages"]);
            FillHeadersWorksheetFromNode(workbook, numSheet, headers);
            var depthHeader = GetDepthHeader(headers);
            var headerLeafs = GetLeafs(headers);
            var data = GetColumnsFromDataWithAllow(headerLeafs, userAuthorizationMetadata,
                TypeAuthorizationData.PageAuthorizations);
            FillWorksheet(workbook, numSheet, data, GetDepthHeader(headers));
            FreezeAndFilterColumns(workbook, numSheet, headerLeafs, depthHeader);
        }

        /// <summary>
        /// Flattens a single level by concatenating each top-level header's SubHeaders in order.
        /// This matches the left-to-right order in which FillHeadersWorksheetFromNode writes the
        /// page names, so data columns line up with them. Each top-level header needs a non-null
        /// SubHeaders list, since AddRange throws on null; grandchildren are not reached.
        /// </summary>
        private List<HeaderColumn> GetLeafs(List<HeaderColumn> headers)
        {
            List<HeaderColumn> headerLeafs = new List<HeaderColumn>();

            foreach (var child in headers)
            {
                headerLeafs.AddRange(child.SubHeaders);
            }

            return headerLeafs;
        }

        /// <summary>
        /// Uses a flat one-row header of role names from AllRoles. Each user row marks every role
        /// Include or Exclude, in the same order as the headers.
        /// </summary>
        private void CreateSheetRoles(UserAuthorizationMetadata userAuthorizationMetadata, Workbook workbook)
        {
            var numSheet = CreateWorksheet(workbook, "UA-Roles");
            var headers = GetHeadersGroupsFromData(userAuthorizationMetadata.AllRoles);
            FillHeadersWorksheet(workbook, numSheet, headers);
            var depthHeader = GetDepthHeader(headers);
            var data = GetColumnsFromDataWithInclude(headers, userAuthorizationMetadata, TypeAuthorizationData.Roles);
            FillWorksheet(workbook, numSheet, data, GetDepthHeader(headers));
            FreezeAndFilterColumns(workbook, numSheet, headers, depthHeader);
        }

        /// <summary>
        /// Keeps the user-profile headers so the empty report has the same layout as a filled one.
        /// Those headers have depth 1, so the single "No data found" row lands in column A at
        /// zero-based row 1, directly below the header.
        /// </summary>
        private void CreateSheetEmpty(Workbook workbook, string nameSheet)
        {
            var numSheet = 0;
            workbook.Worksheets[numSheet].Name = nameSheet;
            var headers = GetHeadersUsers();
            FillHeadersWorksheet(workbook, numSheet, headers);
            var depthHeader = GetDepthHeader(headers);
            var data = GetColumnsEmpty();
            FillWorksheet(workbook, numSheet, data, GetDepthHeader(headers));
            FreezeAndFilterColumns(workbook, numSheet, headers, depthHeader);
        }

        /// <summary>
        /// Same layout and data as CreateSheetUserEnable; only the sheet name differs. The rows are
        /// whatever UserAuthorizations holds, since no status filtering happens here.
        /// </summary>
        private void CreateSheetDisabledUser(UserAuthorizationMetadata userAuthorizationMetadata, Workbook workbook)
        {
            var numSheet = 0;
            workbook.Worksheets[numSheet].Name = "Inactive users";
            var headers = GetHeadersUsers();
            FillHeadersWorksheet(workbook, numSheet, headers);
            var depthHeader = GetDepthHeader(headers);
            var data = GetColumnsFromDataWithInclude(userAuthorizationMetadata);
            FillWorksheet(workbook, numSheet, data, GetDepthHeader(headers));
            FreezeAndFilterColumns(workbook, numSheet, headers, depthHeader);
        }

        /// <summary>
        /// Writes one row of nine cells per user: Domain and Username, then the seven profile
        /// headers from GetHeadersUsers, in that order.
        /// </summary>
        private void CreateSheetUserEnable(UserAuthorizationMetadata userAuthorizationMetadata, Workbook workbook)
        {
            var numSheet = 0;
            workbook.Worksheets[numSheet].Name = "Active users";
            var headers = GetHeadersUsers();
            FillHeadersWorksheet(workbook, numSheet, headers);
            var depthHeader = GetDepthHeader(headers);
            var data = GetColumnsFromDataWithInclude(userAuthorizationMetadata);
            FillWorksheet(workbook, numSheet, data, GetDepthHeader(headers));
            FreezeAndFilterColumns(workbook, numSheet, headers, depthHeader);
        }

        /// <summary>
        /// Same flat Include/Exclude matrix as the roles sheet, with columns taken from AllGroups.
        /// </summary>
        private void CreateSheetGroups(UserAuthorizationMetadata userAuthorizationMetadata, Workbook workbook)
        {
            var numSheet = CreateWorksheet(workbook, "UA-Groups");
            var headers = GetHeadersGroupsFromData(userAuthorizationMetadata.AllGroups);
            FillHeadersWorksheet(workbook, numSheet, headers);
            var depthHeader = GetDepthHeader(headers);
            var data = GetColumnsFromDataWithInclude(headers, userAuthorizationMetadata, TypeAuthorizationData.Groups);
            FillWorksheet(workbook, numSheet, data, GetDepthHeader(headers));
            FreezeAndFilterColumns(workbook, numSheet, headers, depthHeader);
        }

        /// <summary>
        /// Same flat Include/Exclude matrix as the roles sheet, with columns taken from
        /// AllStakeholders.
        /// </summary>
        private void CreateSheetStakeholders(UserAuthorizationMetadata userAuthorizationMetadata, Workbook workbook)
        {
            var numSheet = CreateWorksheet(workbook, "UA-Stakeholders");
            var headers = GetHeadersGroupsFromData(userAuthorizationMetadata.AllStakeholders);
            FillHeadersWorksheet(workbook, numSheet, headers);
            var depthHeader = GetDepthHeader(headers);
            var data = GetColumnsFromDataWithInclude(headers, userAuthorizationMetadata, TypeAuthorizationData.Stakeholders);
            FillWorksheet(workbook, numSheet, data, GetDepthHeader(headers));
            FreezeAndFilterColumns(workbook, numSheet, headers, depthHeader);
        }

        /// <summary>
        /// FreezePanes keeps the top depth rows and columns A–B (Domain, Username) fixed, with
        /// C{depth+1} as the first scrollable cell. The filter sits on Excel row depth, which is
        /// the last header row, and headers.Count + 2 adds the two identity columns. For example,
        /// the user sheet (7 headers, depth 1) freezes at C2 and filters nine columns on row 1.
        /// </summary>
        private static void FreezeAndFilterColumns(Workbook workbook, int numSheet, List<HeaderColumn> headers, int depth)
        {
            workbook.Worksheets[numSheet].FreezePanes($"C{depth + 1}", depth, 2);
            workbook.Worksheets[numSheet].AutoFilter.Range = $"A{depth}:{DataExcelHelper.NumberToColumnName(headers.Count + 2) }{depth}";
        }


        /// <summary>
        /// Returns the number of header rows, which is also the zero-based row where data starts.
        /// An empty header list still reserves one row for Domain/Username. A flat header gives
        /// depth 1, and a category whose SubHeaders are all leaves gives 1 + 1 = 2.
        /// </summary>
        private int GetDepthHeader(List<HeaderColumn> headers)
        {
            return headers.Count == 0 ? 1 : headers.Max(data => data.MaxDepthOfTree);
        }

        /// <summary>
        /// Each Column is written horizontally (isVertical false) as one spreadsheet row starting
        /// at column A, then that row is styled. index starts at the header depth and advances one
        /// row per item, so rows follow the list order with no gaps.
        /// </summary>
        private void FillWorksheet(Workbook workbook, int numSheet, List<Column> data, int index)
        {
            var sheet = workbook.Worksheets[numSheet];
            foreach (var item in data)
            {
                var arrayList = new ArrayList(GetDataFromColumns(item));
                sheet.Cells.ImportArrayList(arrayList, index, 0, false);
                StyleExcelHelper.ApplyStyleRowsElements(index, index, sheet.Cells, 1, arrayList.Count, 0);
                index++;
            }
        }

        /// <summary>
        /// Null values become empty strings and every other value is written as its ToString text,
        /// so dates and flags end up as text, not typed cells.
        /// </summary>
        private static List<string> GetDataFromColumns(Column data)
        {
            return data.Rows.Select(s => s.Value?.ToString() ?? "").ToList();
        }

        /// <summary>
        /// Builds the Pages matrix: for each user, one cell per leaf header after Domain and
        /// Username. A cell reads "Allowed" when Find matches the raw DisplayName (not the
        /// localized label shown in the header) under the given authorization type, otherwise
        /// "Denied".
        /// </summary>
        private List<Column> GetColumnsFromDataWithAllow(List<HeaderColumn> headers,
            UserAuthorizationMetadata userAuthorizationMetadata, TypeAuthorizationData typeAuthorization)
        {
            var result = new List<Column>();
            foreach (var item in userAuthorizationMetadata.UserAuthorizations)
            {
                var defaultRow = new Column() { Rows = new List<Row>() };
                defaultRow.Rows.Add(new Row() { Value = item.Domain });
                defaultRow.Rows.Add(new Row() { Value = item.UserName });
                foreach (var header in headers)
                {
                    defaultRow.Rows.Add(new Row()
                    { Value = item.Find(typeAuthorization, header.DisplayName) ? "Allowed" : "Denied" });
                }
                result.Add(defaultRow);
            }

            return result;
        }

        /// <summary>
        /// Builds one row whose only cell is the placeholder text, so it lands under the Domain
        /// header.
        /// </summary>
        private List<Column> GetColumnsEmpty()
        {
            var result = new List<Column>();
            var defaultRow = new Column() { Rows = new List<Row>() };
            defaultRow.Rows.Add(new Row() { Value = "No data found" });
            result.Add(defaultRow);
            return result;
        }

        /// <summary>
        /// Builds the profile row for each user. The nine cells must stay in the order of Domain,
        /// Username and the GetHeadersUsers list, since cells are placed purely by position.
        /// </summary>
        private List<Column> GetColumnsFromDataWithInclude(UserAuthorizationMetadata userAuthorizationMetadata)
        {
            var result = new List<Column>();
            foreach (var item in userAuthorizationMetadata.UserAuthorizations)
            {
                var defaultRow = new Column() { Rows = new List<Row>() };
                defaultRow.Rows.Add(new Row() { Value = item.Domain });
                defaultRow.Rows.Add(new Row() { Value = item.UserName });
                defaultRow.Rows.Add(new Row() { Value = item.Area });
                defaultRow.Rows.Add(new Row() { Value = string.IsNullOrEmpty(item.UserNameBoss) ? "" : $@"{item.DomainBoss}\{item.UserNameBoss}" });
                defaultRow.Rows.Add(new Row() { Value = string.IsNullOrEmpty(item.UserNameDelegated) ? "" : $@"{item.DomainDelegated}\{item.UserNameDelegated}" });
                defaultRow.Rows.Add(new Row() { Value = item.DelegatedEnable });
                defaultRow.Rows.Add(new Row() { Value = item.EnableForAssignation });
                // Organization display names are joined into one cell with ", ", so organizations
                // A and B give "A, B".
                defaultRow.Rows.Add(new Row()
                { Value = item.Organizations.Count > 0 ? string.Join(", ", item.Organizations.Select(x => x.DisplayName)) : "" });
                // DateTime.MinValue counts as no recorded login and leaves the cell blank. Other
                // values use DateTime's default ToString, which follows the current culture.
                defaultRow.Rows.Add(new Row() { Value = item.LastLogin == DateTime.MinValue ? "" : item.LastLogin.ToString() });
                result.Add(defaultRow);
            }

            return result;
        }

        /// <summary>
        /// Same shape as the Allowed/Denied builder but writes "Include" or "Exclude". Cells follow
        /// the header list order, which is the order FillHeadersWorksheet wrote after Domain and
        /// Username.
        /// </summary>
        private List<Column> GetColumnsFromDataWithInclude(List<HeaderColumn> headers,
            UserAuthorizationMetadata userAuthorizationMetadata, TypeAuthorizationData typeAuthorization)
        {
            var result = new List<Column>();
            foreach (var item in userAuthorizationMetadata.UserAuthorizations)
            {
                var defaultRow = new Column() { Rows = new List<Row>() };
                defaultRow.Rows.Add(new Row() { Value = item.Domain });
                defaultRow.Rows.Add(new Row() { Value = item.UserName });
                foreach (var header in headers)
                {
                    defaultRow.Rows.Add(new Row()
                    { Value = item.Find(typeAuthorization, header.DisplayName) ? "Include" : "Exclude" });
                }
                result.Add(defaultRow);
            }

            return result;
        }

        /// <summary>
        /// Recursively turns the category tree into headers. A node with null SubCategories yields
        /// leaf headers named by each page's WebPageType ToString, with SubHeaders left null (depth
        /// 1). Otherwise it yields one header per subcategory, named by CategoryType, with the
        /// recursive result as children. The Pages sheet reads exactly two levels, root categories
        /// over pages, because GetLeafs and FillHeadersWorksheetFromNode each look one SubHeaders
        /// level deep.
        /// </summary>
        private List<HeaderColumn> GetHeadersGroupsFromNodes(CategoryNodeAuthorization nodes)
        {
            var result = new List<HeaderColumn>();
            if (nodes.SubCategories == null)
            {
                foreach (var node in nodes.Pages)
                {
                    result.Add(new HeaderColumn() { DisplayName = node.WebPage.WebPageType.ToString() });
                }
            }
            else
            {
                foreach (var node in nodes.SubCategories)
                {
                    result.Add(new HeaderColumn()
                    { DisplayName = node.CategoryType, SubHeaders = GetHeadersGroupsFromNodes(node) });
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the profile headers only. FillHeadersWorksheet prepends Domain and Username,
        /// giving nine columns that match the nine cells built per user.
        /// </summary>
        private List<HeaderColumn> GetHeadersUsers()
        {
            return new List<HeaderColumn>()
            {
                new HeaderColumn() {DisplayName = "Area"},
                new HeaderColumn() {DisplayName = "Boss User"},
                new HeaderColumn() {DisplayName = "Delegated User"},
                new HeaderColumn() {DisplayName = "Delegate Enabled"},
                new HeaderColumn() {DisplayName = "Enabled for Assignation"},
                new HeaderColumn() {DisplayName = "Organization"},
                new HeaderColumn() {DisplayName = "Last Login"}
            };
        }

        /// <summary>
        /// Creates one flat header per authorization entry, in list order. DisplayName serves both
        /// as the column label and as the value later passed to Find.
        /// </summary>
        private List<HeaderColumn> GetHeadersGroupsFromData(List<AuthorizationInfo> authorizationMetadata)
        {
            List<HeaderColumn> headers = new List<HeaderColumn>();
            foreach (var authorization in authorizationMetadata)
            {
                headers.Add(new HeaderColumn() { DisplayName = authorization.DisplayName });
            }

            return headers;
        }

        /// <summary>
        /// Writes a single-row header: Domain and Username are inserted at positions 0 and 1 ahead
        /// of the given names, the list is written across row 0, and the style call covers every
        /// written column with the shared width.
        /// </summary>
        private void FillHeadersWorksheet(Workbook workbook, int numSheet, List<HeaderColumn> headers)
        {
            var sheet = workbook.Worksheets[numSheet];
            var headersList = new ArrayList(GetHeaders(headers));
            headersList.Insert(0, "Domain");
            headersList.Insert(1, "Username");
            sheet.Cells.ImportArrayList(headersList, 0, 0, false);
            StyleExcelHelper.SytleToHeaderHorizontal(sheet, headersList.Count, 0, 0, COLUMN_WIDTH);
        }

        /// <summary>
        /// Writes the two-row header for the Pages sheet, with the column index starting at 2 to
        /// leave A and B for Domain and Username. For each category, the localized category name
        /// goes in row 0, merged across as many columns as the category has pages, and the
        /// localized page names go in row 1 beneath it. The index then moves past them, so
        /// categories with 3 and 2 pages occupy C–E and F–G.
        /// </summary>
        private void FillHeadersWorksheetFromNode(Workbook workbook, int numSheet, List<HeaderColumn> headers)
        {
            var sheet = workbook.Worksheets[numSheet];
            int index = 2;
            int indexRow = 1;
            foreach (var header in headers)
            {
                var headersList = new ArrayList(GetHeadersLocalizaded(header.SubHeaders));
                // The category label key is "CAuthorizationNode_" + CategoryType + "PagesNode", so
                // a category named Process looks up CAuthorizationNode_ProcessPagesNode. A
                // CategoryType with no such entry makes GetResource throw.
                sheet.Cells.ImportArrayList(new ArrayList { GetResource("CAuthorizationNode_" + header.DisplayName + "PagesNode") }, 0, index, false);
                StyleExcelHelper.ApplyStyleRowsElementsHorizontal(0, indexRow, sheet.Cells, 1, headersList.Count, index, COLUMN_WIDTH);
                sheet.Cells.CreateRange(0, index, 1, headersList.Count).Merge();
                sheet.Cells.ImportArrayList(headersList, 1, index, false);
                StyleExcelHelper.ApplyStyleRowsElementsHorizontal(1, indexRow + 1, sheet.Cells, 1, headersList.Count, index, COLUMN_WIDTH);
                index += headersList.Count;
                indexRow++;
            }

            // Domain and Username go on row 1, not row 0, so they share the row with the page
            // names and the filter. The cells above them in row 0 stay empty.
            sheet.Cells.ImportArrayList(new ArrayList { "Domain", "Username" }, 1, 0, false);
            StyleExcelHelper.ApplyStyleRowsElementsHorizontal(1, 0, sheet.Cells, 1, 2, 0, COLUMN_WIDTH);
        }

        private static List<string> GetHeaders(List<HeaderColumn> item)
        {
            return item.Select(s => s.DisplayName).ToList();
        }

        /// <summary>
        /// Page labels are looked up as "CAuthorizationNode_NodeName_" + the raw name. The data
        /// rows still match on the raw names, not on these labels.
        /// </summary>
        private List<string> GetHeadersLocalizaded(List<HeaderColumn> item)
        {
            return item.Select(s => GetResource("CAuthorizationNode_NodeName_" + s.DisplayName)).ToList();
        }

        /// <summary>
        /// A fixed map from label keys to English text, rebuilt as a new Dictionary on every call.
        /// The indexer throws KeyNotFoundException for any unlisted key, so every category and page
        /// name that can appear in the Pages tree needs an entry. Keys must stay distinct, because
        /// the collection initializer calls Add, which throws on a duplicate; values may repeat, as
        /// with the two Cache Services entries.
        /// </summary>
        private string GetResource(string key)
        {
            var resourceEntries = new Dictionary<string, string>
            {
                { "CAuthorizationNode_NodeText", "Authorization"},
                { "CAuthorizationNode_PagesSetName", "Pages"},
                { "CAuthorizationNode_PlansPagesNode", "Plans"},
                { "CAuthorizationNode_Policies", "Policies"},
                { "CAuthorizationNode_Process_Vocabulary", "Process Vocabulary"},
                { "CAuthorizationNode_ProcessFiltersSetName", "Process Filters"},
                { "CAuthorizationNode_ProcessOnTheFlyPagesNode", "Live Process"},
                { "CAuthorizationNode_ProcessPagesNode", "Process"},
                { "CAuthorizationNode_QueryFormsSetName", "Queries"},
                { "CAuthorizationNode_QuerySOANode", "QuerySOA"},
                { "CAuthorizationNode_SOAServicesSetName", "SOA Services"},
                { "CAuthorizationNode_StakeholdersSetName", "Stakeholders"},
                { "CAuthorizationNode_ToolsPagesNode", "Tools"},
                { "CAuthorizationNode_Vocabularies", "Vocabularies"},
                { "CAuthorizationNode_WorkflowEngineSOANode", "WorkflowEngineSOA"},
                { "CAuthorizationNode_AdministrationPagesNode", "Administration"},
                { "CAuthorizationNode_AnalysisPagesNode", "Analysis"},
                { "CAuthorizationNode_AnalysisSetName", "Analysis"},
                { "CAuthorizationNode_Application_Vocabulary", "Application Vocabulary"},
                { "CAuthorizationNode_Applications", "Applications"},
                { "CAuthorizationNode_PrirenorQueriesPagesNode", "Prirenor Queries"},
                { "CAuthorizationNode_CacheServiceNode", "Cache Services"},
                { "CAuthorizationNode_CacheSOANode", "Cache Services"},
                { "CAuthorizationNode_CaseNotes", "Case Notes"},
                { "CAuthorizationNode_CasesPagesNode", "Cases"},
                { "CAuthorizationNode_DisplayOptionsPagesNode", "Display Options"},
                { "CAuthorizationNode_EntityManagerSOANode", "EntityManagerSOA"},
                { "CAuthorizationNode_EntitySetName", "Entities"},
                { "CAuthorizationNode_NewCasesSetName", "New Cases"},
                { "CAuthorizationNode_Node_DisplayOptions", "Display options"},
                { "CAuthorizationNode_ManageAlarmsSetName", "Manage Alarms"},
                { "CAuthorizationNode_ManageAysncWorkItemsSetName", "Manage Async WorkItems"},
                { "CAuthorizationNode_ManageCasesSetName", "Manage Cases"},
                { "CAuthorizationNode_ManageDafaulUserName", "Manage Default User"},
                { "CAuthorizationNode_ManageProfilerOrganizationSetName", "Organizations"},
                { "CAuthorizationNode_ManageProfilerPositionsSetName", "Positions"},
                { "CAuthorizationNode_ManageProfilerRolesSetName", "Roles"},
                { "CAuthorizationNode_ManageProfilerSetName", "Manage Profiles"},
                { "CAuthorizationNode_ManageProfilerSkillsSetName", "Skills"},
                { "CAuthorizationNode_ManageProfilerUserGroupsSetName", "User Groups"},
                { "CAuthorizationNode_NodeName_AdhocProcessAdmin", "Manage Live Process"},
                { "CAuthorizationNode_NodeName_AdhocUserGroupAdmin", "Manage user groups"},
                { "CAuthorizationNode_NodeName_AlarmAdmin", "Alarms"},
                { "CAuthorizationNode_NodeName_AlwaysCollapseActivitySidebars", "Always collapse activity sidebars"},
                { "CAuthorizationNode_NodeName_AnalysisQueries", "Analysis Queries"},
                { "CAuthorizationNode_NodeName_AnalysisReports", "All Reports"},
                { "CAuthorizationNode_NodeName_AnalyticsProcess", "Process Analytics"},
                { "CAuthorizationNode_NodeName_AnalyticsSensor", "Sensors"},
                { "CAuthorizationNode_NodeName_AnalyticsTask", "Task Analytics"},
                { "CAuthorizationNode_NodeName_AsynchronousWorkitemRetries", "Asynchronous Work item Retries"},
                { "CAuthorizationNode_NodeName_AuthenticationLogQuery", "Authentication Log Query"},
                { "CAuthorizationNode_NodeName_BAMProcess", "Process BAM"},
                { "CAuthorizationNode_NodeName_BAMResourceMonitor", "Resource Monitor BAM"},
                { "CAuthorizationNode_NodeName_BAMTask", "Task BAM"},
                { "CAuthorizationNode_NodeName_PrirenorQueries", "Prirenor Queries"},
                { "CAuthorizationNode_NodeName_BusinessPolicies", "Business Policies"},
                { "CAuthorizationNode_NodeName_CaseAdmin", "Cases"},
                { "CAuthorizationNode_NodeName_CasesMonitor", "Monitor"},
                { "CAuthorizationNode_NodeName_Closed", "Closed"},
                { "CAuthorizationNode_NodeName_CockPit", "Cock Pit"},
                { "CAuthorizationNode_NodeName_Comments", "Comments"},
                { "CAuthorizationNode_NodeName_CurrentUserAdministration", "User Preferences"},
                { "CAuthorizationNode_NodeName_CustomFolders", "Prirenor Folders"},
                { "CAuthorizationNode_NodeName_EncryptionAdmin", "Encryption"},
                { "CAuthorizationNode_NodeName_EntityAdmin", "Entities"},
                { "CAuthorizationNode_NodeName_Files", "Files"},
                { "CAuthorizationNode_NodeName_GraphicAnalysis", "Graphic Analysis"},
                { "CAuthorizationNode_NodeName_GraphicQuery", "Graphic Query"},
                { "CAuthorizationNode_NodeName_GRDimensionAdmin", "Dimensions"},
                { "CAuthorizationNode_NodeName_Holidays", "Holidays"},
                { "CAuthorizationNode_NodeName_Licenses", "Licenses"},
                { "CAuthorizationNode_NodeName_LocationResources", "Localization"},
                { "CAuthorizationNode_NodeName_MobileUpdatesAdmin", "Mobile Updates"},
                { "CAuthorizationNode_NodeName_Multilanguage", "Multilanguage"},
                { "CAuthorizationNode_NodeName_NewCase", "New Case"},
                { "CAuthorizationNode_NodeName_OAuthApplications", "OAuth applications"},
                { "CAuthorizationNode_NodeName_OpenWindowsMaximized", "Open windows maximized"},
                { "CAuthorizationNode_NodeName_Inbox", "Inbox"},
                { "CAuthorizationNode_NodeName_Plans", "Plans"},
                { "CAuthorizationNode_NodeName_PrintableVersion", "Printable Version"},
                { "CAuthorizationNode_NodeName_ProcessAdmin", "Processes"},
                { "CAuthorizationNode_NodeName_ProcessAnalyzer", "Process Analyzer"},
                { "CAuthorizationNode_NodeName_Profiles", "Profiles"},
                { "CAuthorizationNode_NodeName_ProjectName", "Project Name"},
                { "CAuthorizationNode_NodeName_QueriesPermissionManager", "Permission Manager"},
                { "CAuthorizationNode_NodeName_ReturnToInboxWhenTasksAreFinished", "Return to Inbox when Tasks are finished"},
                { "CAuthorizationNode_NodeName_Search", "Search"},
                { "CAuthorizationNode_NodeName_SmartFolders", "Smart Folders"},
                { "CAuthorizationNode_NodeName_Stakeholder", "Stakeholder"},
                { "CAuthorizationNode_NodeName_StateLog", "State Log"},
                { "CAuthorizationNode_NodeName_SupervisorView", "Supervisor View"},
                { "CAuthorizationNode_NodeName_ThemeBuilder", "Theme Builder"},
                { "CAuthorizationNode_NodeName_TimeLine", "Timeline"},
                { "CAuthorizationNode_NodeName_UserAdmin", "Users"},
                { "CAuthorizationNode_NodeName_Userpermissionsreport", "Users permissions report"},
                { "CAuthorizationNode_NodeName_UserDefaultAssignation", "User Default Assignation"},
                { "CAuthorizationNode_NodeName_UserDelegates", "Custom Delegation"},
                { "CAuthorizationNode_NodeName_UserPendingRequests", "Pending Requests"},
                { "CAuthorizationNode_NodeName_UsersActivity", "Users Activity"},
                { "CAuthorizationNode_NodeName_UserStartPage", "User start page"},
                { "CAuthorizationNode_NodeName_ErrorLogs", "Error logs"},
                { "CAuthorizationNode_NodeName_AdminSmartInbox", "Admin Smart Inbox"},
                { "CAuthorizationNode_NodeName_SmartInbox", "Smart Inbox"},
            };
            return resourceEntries[key];
        }

        /// <summary>
        /// The new sheet's index is the count taken before Add, because Add appends at the end. For
        /// example, with only sheet 0 present, the first call returns 1.
        /// </summary>
        private int CreateWorksheet(Workbook workbook, string name)
        {
            var numSheet = workbook.Worksheets.Count;
            workbook.Worksheets.Add();
            workbook.Worksheets[numSheet].Name = name;
            return numSheet;
        }
    }

    /// <summary>
    /// A header tree node. DisplayName is the label or lookup name, and SubHeaders is null for a
    /// leaf, otherwise it holds the child headers placed beneath this one.
    /// </summary>
    public class HeaderColumn
    {
        public string DisplayName { get; set; }
        public List<HeaderColumn> SubHeaders { get; set; }

        /// <summary>
        /// Depth counting this node as level 1: a leaf gives 1, and a node whose children are all
        /// leaves gives 2.
        /// </summary>
        public int MaxDepthOfTree => GetDepth(1);

        /// <summary>
        /// Passes the same depth to every child and adds one per level on the way back up. A leaf
        /// returns the starting value, and each parent returns its deepest child's result plus 1. A
        /// non-null SubHeaders must hold at least one entry, as Max throws on an empty sequence.
        /// </summary>
        public int GetDepth(int depth)
        {
            return SubHeaders == null
                ? depth
                : SubHeaders.Max(x => x.GetDepth(depth)) + 1;
        }

        /// <summary>
        /// Counts every node in the subtree, this one included, not only leaves. A leaf returns 1,
        /// and a node with three leaf children returns 1 + 3 = 4.
        /// </summary>
        public int GetNumLeaf()
        {
            var numLeaf = 1;
            if (SubHeaders == null)
            {
                return numLeaf;
            }

            foreach (var child in SubHeaders)
            {
                numLeaf += child.GetNumLeaf();
            }

            return numLeaf;
        }
    }

    /// <summary>
    /// One cell value. FillWorksheet writes null as an empty string and anything else as its
    /// ToString text.
    /// </summary>
    public class Row
    {
        public object Value { get; set; }
    }

    /// <summary>
    /// Holds the cells of one spreadsheet row: FillWorksheet writes each Column horizontally, one
    /// Row per successive column starting at A.
    /// </summary>
    public class Column
    {
        public List<Row> Rows { get; set; }
    }
}
