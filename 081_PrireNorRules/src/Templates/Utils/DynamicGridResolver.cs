/*
 * Turns a dynamic grid definition string into an HTML table. GetGridFormat parses the definition
 * into a DynamicGridVO. GetData then evaluates the grid's fact XPath against the scope and adds
 * one row of strings per entity it finds. GetHtml wraps those rows, plus an optional header row,
 * in DYNAMICGRID_PATTERN. The optional root path xPathRootFactMode is passed through every step
 * and prefixed onto XPaths by GetContextualizedXpath and GetNameXPath. Cell values come either
 * from culture-aware entity lookups or from the expression resolver's tag rendering, and
 * FormatLocalizedValue escapes them before HTML encoding.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using PrireNor.PAL;
using Prirenor.Metadata.MessageTemplate;
using System.Globalization;
using System.Net;
using PrireNor.Defs.AppDomains.Interfaces;
using Prirenor.Injection;
using Prirenor.BusinessEntities;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Web.Interfaces.MessageTemplate;
using Prirenor.UtilCommon;
using PrireNor.Defs;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.EntityManager.Entities;

namespace PrireNor.Rules.Templates.Utils
{
    internal class DynamicGridResolver
    {
        /// <summary>
        /// Format slots: {0} is the header row CSS and {1} the body row CSS, each inside tripled
        /// braces so it comes out as a literal CSS block. {2} is the header row and {3} the data
        /// rows, both placed in the bordered inner table. {4} aligns the single cell of the outer
        /// table.
        /// </summary>
        private const string DYNAMICGRID_PATTERN = "<style type=\"text/css\"> .THData842347 {{{0}}} .TDData74351  {{{1}}} </style><table cellspacing=\"0\" cellpadding=\"4\" border=\"0\" width=\"100%\"><tr><td align='{4}'><table cellspacing=\"0\" cellpadding=\"4\" border=\"1\">{2}{3}</table></td></tr></table>";

        /// <summary>
        /// Load must run before GetData, because GetData reads the parsed column XPaths and appends
        /// rows to TableData. GetHtml then renders the filled TableData and returns an empty string
        /// when no entities were found.
        /// </summary>
        public string GetGridFormat(string content, IXPathable scope, string xPathRootFactMode, List<GridMessageTemplate> gridsData, Guid messageTemplateGuid, string userTimeZone, CultureInfo cultureInfo)
        {
            DynamicGridVO dynamicGridVo = new DynamicGridVO();
            dynamicGridVo.Load(content);
            dynamicGridVo = GetData(scope, dynamicGridVo, xPathRootFactMode, userTimeZone, cultureInfo);

            return GetHtml(dynamicGridVo, scope, xPathRootFactMode, gridsData, messageTemplateGuid, cultureInfo);
        }

        /// <summary>
        /// Fills TableData with one row per entity, each row holding one string per column XPath. A
        /// single entity and a PrirenorArrayList are both accepted. Any other result leaves the
        /// table empty.
        /// </summary>
        private DynamicGridVO GetData(IXPathable scope, DynamicGridVO dynamicGrid, string xPathRootFactMode, string userTimeZone, CultureInfo cultureInfo)
        {
            // The base XPath is the fact XPath, prefixed with the root when one is given; for
            // example root "Case" and fact "Items" give "Case.Items".
            string completeBaseXpath = GetContextualizedXpath(dynamicGrid, xPathRootFactMode);

            object data = scope.getXPath(completeBaseXpath);

            var entities = new List<IBaseEntity>();
            var coll = data as PrirenorArrayList;

            // A single entity is wrapped so that both result shapes go through the same row loop.
            // A null result, or any other type, produces no rows.
            if (coll == null && data is IBaseEntity)
            {
                entities.Add(data as IBaseEntity);
            }
            else if (coll != null)
            {
                foreach (IBaseEntity entity in coll)
                {
                    entities.Add(entity);
                }
            }

            foreach (IBaseEntity entity in entities)
            {
                var row = new List<string>();
                long idEnt = entity.getId();

                // One cell is added per column XPath, in order, so every row has as many cells as
                // ColumnsDisplayXPath even when a value is missing; a missing value becomes an
                // empty string.
                foreach (string xpath in dynamicGrid.ColumnsDisplayXPath)
                {
                    string xpathRow = CleanSpecialCharacters(xpath);

                    // Makes the column path relative to the entity. The last bracket filter is
                    // dropped from both the column and the fact XPath, then every occurrence of
                    // the fact path plus a dot is removed. For example, column "Items[1].Name"
                    // with fact "Items" becomes "Items.Name" and then "Name".
                    xpathRow = RemoveFilter(xpathRow, false).Replace(RemoveFilter(CleanSpecialCharacters(dynamicGrid.DinamycGridXPathFact), false) + ".", "");

                    object value;
                    object objValue = null;
                    string resultValueString = "";

                    if (cultureInfo != null)
                    {
                        // With a culture, the value is read through BaseEntity.getLocalizedValue,
                        // so the entity is cast to BaseEntity. On this path objValue stays null
                        // and no tag rendering happens.
                        value = ((BaseEntity)entity).getLocalizedValue(xpathRow, cultureInfo);

                        // Booleans are detected by type name and replaced with the localized yes
                        // or no resource text.
                        if (value?.GetType().Name == typeof(bool).Name)
                        {
                            value = GetLocalizedBooleanValue((bool)value);
                        }
                    }
                    else
                    {
                        // Without a culture, the raw value is read through the entity's own
                        // IXPathable interface. Tag rendering runs only when that raw value is not
                        // null.
                        IXPathable xscope = entity as IXPathable;
                        value = xscope.getXPath(xpathRow);
                        if (value != null)
                        {
                            objValue = GetLocalizedValueByRenderTag(scope, dynamicGrid, xPathRootFactMode, userTimeZone, idEnt, xpathRow);
                        }
                    }

                    if (objValue != null || value != null)
                    {
                        // The rendered tag wins when it is non-null and its text is non-empty;
                        // otherwise the raw value is used. When both are null the cell stays an
                        // empty string.
                        resultValueString = FormatLocalizedValue(objValue != null && objValue.ToString() != string.Empty ? objValue : value);
                    }

                    row.Add(resultValueString);
                }

                dynamicGrid.TableData.Add(row);
            }

            return dynamicGrid;
        }

        private string GetLocalizedBooleanValue(bool value)
        {
            if (value)
            {
                return ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResource("render-boolean-yes");
            }

            return ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResource("render-boolean-no");
        }

        private string GetLocalizedValueByRenderTag(IXPathable scope, DynamicGridVO dynamicGrid, string xPathRootFactMode, string userTimeZone, long idEnt, string completeColumnXpath)
        {
            // This code was added to replace the value by call tha same process that was done with tags in the scalar fields inside the box
            string value = null;
            // Reselects this one entity by id under the full path. For example, root "Case", fact
            // "Items[2]", id 15 and column "Name" give "Case.Items[id = 15].Name"; the fact's last
            // filter is dropped so the id filter takes its place.
            string filter = (string.IsNullOrEmpty(xPathRootFactMode) ? "" : xPathRootFactMode + ".") + RemoveFilter(dynamicGrid.DinamycGridXPathFact, false) + "[id = " + idEnt + "]" + "." + completeColumnXpath;
            try
            {
                value = ServiceLocator.GlobalLazyComponentForLegacyCode<IExpressionResolver>.Service.RenderTag(scope, filter, userTimeZone);
            }
            catch (Exception ex)
            {
                // This code was added to handle unsupported syntax "xquery-metaprop", because this syntax is sent to ExpressionResolver 
                // in the special case: when we have a dynamic grid that contains scalar fields.                
                string msg = "DynamicGrid ExpressionResolver Error With Filter: " + '\n' + filter + '\n';
                // After logging, the method returns null, so GetData falls back to the raw XPath
                // value.
                msg += UtilServer.ExtractException(ex);
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(msg);
            }

            return value;
        }

        private string FormatLocalizedValue(object value)
        {
            // The caller only passes a non-null object.
            string resultValueString = value.ToString();
            // Backslashes are doubled first, so the backslashes added in later steps are not
            // doubled again. Each newline then becomes "\par ", and a doubled backslash before an
            // apostrophe is collapsed back to one. For example, "C:\x" becomes "C:\\x", and "a",
            // newline, "b" becomes "a\par b".
            resultValueString = resultValueString.Replace("\\", "\\\\");
            resultValueString = resultValueString.Replace("\n", "\\par ");
            resultValueString = resultValueString.Replace("\\\\'", "\\'");

            // Error in email when we tried to get the value of the box and this one has the symbols {} for example MyLink1
            if (resultValueString.Contains("{") || resultValueString.Contains("}"))
            {
                // For example, "a{b}" becomes "a**[b**]".
                resultValueString = resultValueString.Replace("{", "**[").Replace("}", "**]");
            }

            return resultValueString;
        }

        private static string CleanSpecialCharacters(string value)
        {
            // Removes CR and LF anywhere in the text, so an XPath split over several lines in the
            // definition becomes one path.
            value = value.Replace("\r", "");
            value = value.Replace("\n", "");

            return value;
        }

        /// <summary>
        /// Builds the data rows first and then the optional header row. If there are no data rows
        /// it returns an empty string, whatever the header settings are.
        /// </summary>
        private string GetHtml(DynamicGridVO dynamicGrid, IXPathable scope, string xPathRootFactMode, List<GridMessageTemplate> gridsData, Guid messageTemplateGuid, CultureInfo cultureInfo)
        {
            const string THstyle = "<tr class='THData842347'>{0}</tr >";
            const string TDstyle = "<tr class='TDData74351'>{0}</tr >";
            const string TDcell = "<td>{0}</td>";

            string dataRows = string.Empty;
            string dataColumns = string.Empty;

            foreach (var rowData in dynamicGrid.TableData)
            {
                foreach (var cellData in rowData)
                {
                    // Cells are HTML-encoded after the FormatLocalizedValue escaping, so any
                    // markup in an entity value shows up as text.
                    dataColumns += string.Format(TDcell, WebUtility.HtmlEncode(cellData));
                }

                dataRows += string.Format(TDstyle, dataColumns);
                // Reset so the next row starts with no cells.
                dataColumns = string.Empty;
            }

            string headerRow = string.Empty;
            string headerCol = string.Empty;

            if (dynamicGrid.ShowUseHeader)
            {
                GridMessageTemplate gridData = null;

                // GridIndex is -1 when the definition had no numeric "Grid:" value. Otherwise
                // gridsData must hold an entry at that index.
                if (dynamicGrid.GridIndex != -1 && gridsData != null)
                {
                    gridData = gridsData[dynamicGrid.GridIndex];
                }

                for (int i = 0; i < dynamicGrid.ColumnsName.Length; i++)
                {
                    string colName = null;
                    // Template columns are matched to ColumnsName by position, so the template
                    // must have at least as many columns as the definition names.
                    GridColumnMessageTemplate columnData = (gridData != null) ? gridData.Columns[i] : null;

                    if (columnData != null)
                    {
                        // Gets the display name for the current culture
                        if (cultureInfo != null)
                        {
                            // The catalog key is "<column guid>:DisplayName" under this message
                            // template. The column's own DisplayName is passed as the default.
                            colName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(messageTemplateGuid, columnData.Guid + ":DisplayName", cultureInfo, columnData.DisplayName);
                        }
                        else
                        {
                            colName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(messageTemplateGuid, columnData.Guid + ":DisplayName", columnData.DisplayName);
                        }
                    }

                    // Gets the display name for the first column from the metadata
                    if (string.IsNullOrEmpty(colName))
                    {
                        // Fallback: GetNameXPath builds an xpath-metavalue expression, which is
                        // evaluated on the scope to get the display name. If the column entry or
                        // the base XPath is empty, the raw column text is shown instead.
                        string baseXpath = CleanSpecialCharacters(dynamicGrid.ColumnsName[i]);

                        string contextualizedBaseXpath = GetContextualizedXpath(dynamicGrid, xPathRootFactMode);

                        colName = !string.IsNullOrEmpty(contextualizedBaseXpath) && !string.IsNullOrEmpty(baseXpath)
                                                    ? scope.getXPath(GetNameXPath(baseXpath.Trim(), contextualizedBaseXpath.Trim(), xPathRootFactMode)).ToString()
                                                    : baseXpath;
                    }

                    headerCol += string.Format(TDcell, colName);
                }

                headerRow += string.Format(THstyle, headerCol);
            }

            // This check comes after the header is built, so a grid with a header but no rows
            // still renders nothing.
            if (dynamicGrid.TableData.Length() <= 0)
            {
                return "";
            }

            return string.Format(DYNAMICGRID_PATTERN, new object[] { dynamicGrid.HeaderStyle,
                                                                      dynamicGrid.BodyStyle,
                                                                      headerRow,
                                                                      dataRows,
                                                                      dynamicGrid.TableAlign });
        }

        /// <summary>
        /// With a root path, the root is returned unchanged when it already starts with the fact
        /// XPath; for example root "Items[2]" and fact "Items" give "Items[2]". Otherwise the two
        /// are joined. Without a root, the fact XPath is used as is.
        /// </summary>
        private string GetContextualizedXpath(DynamicGridVO dynamicGrid, string xPathRootFactMode)
        {
            if (HasXpathRoot(xPathRootFactMode))
            {
                string uncontextualizedXpathBase = dynamicGrid.DinamycGridXPathFact;

                if (xPathRootFactMode.StartsWith(uncontextualizedXpathBase))
                {
                    return xPathRootFactMode;
                }

                return ConcatXpath(xPathRootFactMode, uncontextualizedXpathBase);
            }

            return dynamicGrid.DinamycGridXPathFact;
        }

        private static bool HasXpathRoot(string xPathRootFactMode)
        {
            return !string.IsNullOrEmpty(xPathRootFactMode);
        }

        private string ConcatXpath(string xPathRootFactMode, string DinamycGridXPathFact)
        {
            // Adds a dot only when the root does not already end in one, so "Case" and "Case."
            // both give "Case.Items". The root is non-empty here because HasXpathRoot is checked
            // first.
            if (xPathRootFactMode.Substring(xPathRootFactMode.Length - 1) == ".")
            {
                return xPathRootFactMode + DinamycGridXPathFact;
            }
            else
            {
                return xPathRootFactMode + "." + DinamycGridXPathFact;
            }
        }

        /// <summary>
        /// With a root, a header that contains the unfiltered root has every copy of that text
        /// removed, and the filtered root is put in front. For example, root "Case[1]" and header
        /// "Case.Items.Name" give "xpath-metavalue(Case[1].Items.Name, 'displayName')". Other
        /// headers are appended after a dot. Without a root, the header is used alone when it
        /// starts with the base XPath; otherwise it is appended to the base.
        /// </summary>
        private string GetNameXPath(string headerXpathValue, string contextualizedBaseXpath, string xPathRootFactMode)
        {
            if (HasXpathRoot(xPathRootFactMode))
            {
                var xPathRootFactModeWithoutFilter = RemoveFilter(xPathRootFactMode);

                if (headerXpathValue.StartsWith(xPathRootFactModeWithoutFilter))
                {
                    return string.Format("xpath-metavalue({0}{1}, 'displayName')", xPathRootFactMode, headerXpathValue.Replace(xPathRootFactModeWithoutFilter, ""));
                }

                return string.Format("xpath-metavalue({0}.{1}, 'displayName')", xPathRootFactMode, headerXpathValue);
            }

            if (headerXpathValue.StartsWith(contextualizedBaseXpath))
            {
                return string.Format("xpath-metavalue({0}, 'displayName')", headerXpathValue);
            }

            return string.Format("xpath-metavalue({0}.{1}, 'displayName')", contextualizedBaseXpath, headerXpathValue);
        }

        /// <summary>
        /// Removes the last filter from the xpath
        /// ex: VALUE[2]/VALUE[3]       =>  VALUE[2]/VALUE
        /// ex: VALUE[2]/VALUE/VALUE[3] =>  VALUE[2]/VALUE/VALUE
        /// </summary>
        private static string RemoveFilter(string xpath, bool checkLast = false)
        {
            // Check if the filter is in the last position
            int pos = -1;
            // With checkLast, a filter is removed only when the path ends in "]". For example,
            // "A[1].B[2]" gives "A[1].B", while "A[1].B" is returned unchanged.
            if (checkLast)
            {
                if (xpath.LastIndexOf("]") == xpath.Length - 1)
                {
                    pos = xpath.LastIndexOf("[");
                    return xpath.Substring(0, pos);
                }

                return xpath;
            }

            // Otherwise the last "[" and the first "]" after it are cut out, and any text after
            // them is kept: "A[2].B[3].C" gives "A[2].B.C". A "[" with no closing "]" leaves the
            // path unchanged, because IndexOf returns -1 and the whole tail is kept.
            pos = xpath.LastIndexOf("[");
            if (pos > -1)
            {
                string tmpXpath = xpath.Substring(pos);
                int posEnd = tmpXpath.IndexOf("]");
                string tmpXpathEnd = tmpXpath.Substring(posEnd + 1);
                return xpath.Substring(0, pos) + tmpXpathEnd;
            }

            return xpath;
        }
    }
}
