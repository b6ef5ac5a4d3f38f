/*
 * Fills a loaded Word template with tag values by Aspose.Words mail merge. ReplaceTags prepares
 * the template once per instance by building dotted tag paths and calling FindTags. It then clones
 * the document and merges simple literal and image values from a one-row DataTable. Next it merges
 * tabled values by region from a DataSet whose tables mirror the nested TabledTags and are linked
 * by Id relations, then deletes leftover fields. A second path flattens tabled values into
 * DataTables stamped with a "Level" property, and GetParent with NumberOfParents counts the table
 * or list-item containers above a field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.MD.BusinessLogic.DocumentTemplates;
using Prirenor.MD.BusinessLogic.DocumentTemplates.Docx;
using Aspose.Words.Tables;
using System.Data;
using System.Data.SqlClient;
using Aspose.Words;
using System.Globalization;
using CultureInfo = System.Globalization.CultureInfo;
using Prirenor.Settings;
using System.Collections;
using Aspose.Words.Fields;
using System.Threading;


namespace PrireNor.DocumentTemplates.Docx
{
  /// <summary>
  /// Represents the document template to work in the server
  /// This class allow generate a document from a document template
  /// </summary>
  public partial class DocxDocumentTemplateServer : DocxDocumentTemplate, IDocumentTemplateServer
  {
    /// <summary>
    /// True until the first ReplaceTags call prepares the template; later calls on the same
    /// instance skip PrepareDocument and reuse the tag paths found from that first dictionary.
    /// </summary>
    bool _generateMergeFields = true;

    public string TemplateName { get; set; }

    public DocxDocumentTemplateServer()
    {
      _useOriginal = true;
    }


    /// <summary>
    /// Create a structure or tabled tag
    /// </summary>
    /// <param name="tag">Tabled tag</param>
    /// <param name="parentTable">Parent table</param>
    /// <param name="ds">Parent dataset</param>
    public void CreateStructureForTabledTag(TabledTag tag, DataTable parentTable, DataSet ds)
    {
      // Every table gets an auto-increment Id primary key at column 0, and child rows point to it
      // through an "Id"+parent-name column; tables are keyed by tag name, so a tag whose name is
      // already in the DataSet makes Tables.Add throw.
      DataTable tabledStructure = new DataTable(tag.TagName);
      tabledStructure.Columns.Add("Id", typeof(int));
      tabledStructure.Columns["Id"].AutoIncrement = true;
      tabledStructure.PrimaryKey = new DataColumn[] { tabledStructure.Columns["Id"] };
      ds.Tables.Add(tabledStructure);


      foreach (ITag tagColumn in tag.Columns)
      {

        if (tagColumn is LiteralTag)
        {
          LiteralTag literalTag = tagColumn as LiteralTag;

          tabledStructure.Columns.Add(literalTag.TagName, typeof(string));
        }
        else if (tagColumn is TabledTag)
        {
          // A nested tabled tag adds no column here; it becomes its own table, added to the
          // DataSet before this table's remaining columns.
          CreateStructureForTabledTag((TabledTag)tagColumn, tabledStructure, ds);
        }
        else
        {
          // Any other named tag gets an object column, which holds whatever array
          // CreateDataForTabledValue copies into it.
          tabledStructure.Columns.Add(((NamedTag)tagColumn).TagName, typeof(object));
        }
      }

      //Set parent-child relationship
      if (parentTable != null)
      {
        // The link column is added after the tag's own columns, so the positional indexing in
        // CreateDataForTabledValue (Id at 0, tag columns from 1) stays valid; the relation is
        // named parent_child, e.g. "Orders_Lines".
        tabledStructure.Columns.Add("Id" + parentTable.TableName, typeof(int));
        ds.Relations.Add(new DataRelation(string.Format("{0}_{1}", parentTable.TableName, tag.TagName), parentTable.Columns["Id"],
          tabledStructure.Columns["Id" + parentTable.TableName]));
      }
    }

    /// <summary>
    /// Create data for a row value
    /// </summary>
    /// <param name="tabledTag">Tabled tag</param>
    /// <param name="parentTable">Parent table</param>
    /// <param name="parentId">Parent ID</param>
    /// <param name="tabledValue">Tabled value</param>
    /// <param name="ds">dataset</param>
    public void CreateDataForTabledValue(TabledTag tabledTag, DataTable parentTable, int parentId, TabledValue tabledValue, DataSet ds)
    {
      var tabledData = ds.Tables[tabledTag.TagName];

      foreach (var row in tabledValue.Rows)
      {
        var newRow = tabledData.NewRow();
        // The row is added before its cells are filled so it is already in the table when nested
        // calls add child rows whose link column must match its Id.
        tabledData.Rows.Add(newRow);

        // cellIndex counts only cells that own a column, and the +1 skips Id; e.g. cells [text,
        // nested table, image] fill columns 1 and 2, the nested table taking none.
        int cellIndex = 0;
        for (int i = 0; i < row.Cells.Length; i++)
        {
          IValue cell = row.Cells[i];

          if (cell is StringValue)
          {
            newRow[cellIndex + 1] = ((StringValue)cell).Value;
            cellIndex++;
          }
          else if (cell is TabledValue)
          {
              // The nested tag is found by the cell's position i in Columns, so cells and tag
              // columns must line up; the new row's Id becomes the children's parent id.
              CreateDataForTabledValue((TabledTag)tabledTag.Columns[i], tabledData, (int)newRow["Id"], (TabledValue)cell, ds);
          }
          else
          {
            // Other cells are stored only when their value is a non-empty array; otherwise the
            // column stays empty but is still counted so later cells keep their columns.
            if (cell.Value != null && cell.Value is Array && ((Array)cell.Value).Length > 0)
            {
              newRow[cellIndex + 1] = cell.Value;
              cellIndex++;
            }
            else
            {
              cellIndex++;
            }
          }
        }

        //Set parent value
        if (parentTable != null)
          newRow["Id" + parentTable.TableName] = parentId;
      }
    }

    /// <summary>
    /// Write a tabled tag in a dataset
    /// </summary>
    /// <param name="tag">tabled tag</param>
    /// <param name="value">tabled value</param>
    public void WriteTabledTagOnDataset(TabledTag tag, TabledValue value, DataSet ds)
    {
      CreateStructureForTabledTag(tag, null, ds);
      // -1 is never written, because a null parentTable skips the link column.
      CreateDataForTabledValue(tag, null, -1, value, ds);
    }

    public DataSet CreateDataSet(Dictionary<ITag, IValue> tagWithValues)
    {
      DataSet result = new DataSet();

      foreach (KeyValuePair<ITag, IValue> pair in tagWithValues)
      {
        // Only TabledTag keys (or keys deriving from it) reach the DataSet; literal and image
        // values are merged separately in ReplaceTags.
        if (pair.Key is TabledTag)
        {
          var tabledTag = (TabledTag)pair.Key;
          var tabledValue = (TabledValue)pair.Value;
          WriteTabledTagOnDataset(tabledTag, tabledValue, result);
        }
      }

      return result;
    }

    /// <summary>
    /// Replace all tags (LiteralTag, TabledTag) whit the values in the dictionary
    /// </summary>
    /// <param name="tagWithValues">Tags with it's values</param>
    /// <returns>the document with the tags replaced</returns>
    public IDocument ReplaceTags(Dictionary<ITag, IValue> tagWithValues)
    {

      IfNotLoadRaiseException();
      DocxDocument.IfNullRaiseException(tagWithValues);

      // Load mapping Tags in document.
      if(_generateMergeFields)
      {
        PrepareDocument(tagWithValues);
      }
      // The merge runs on a clone so the loaded template keeps its merge fields and can be filled
      // again.
      var newDocument = _document.Clone();

      // Only simple values
      DataTable mergeFieldFromStringValues = GetStringValuesDataSource(tagWithValues);

      DataSet tabledValuesSource = CreateDataSet(tagWithValues);
      // Simple fields are merged first; ExecuteWithRegions then fills each region from the DataSet
      // table of the same name, following the Id relations for nested regions, and DeleteFields
      // removes fields left without data.
      newDocument.MailMerge.Execute(mergeFieldFromStringValues);

      newDocument.MailMerge.ExecuteWithRegions(tabledValuesSource);
      newDocument.MailMerge.DeleteFields();

      // The setting defaults to false when absent, which keeps tables whose regions got no rows.
      if (Prirenor.Settings.CSettingsFactory.Settings.GetBoolean("hide_empty_table_on_document_template", false))
      {
        RemoveEmptyTables(newDocument);
      }

      var result = new DocxDocument();
      result.Load(newDocument);

      return result;
    }

    /// <summary>
    /// Tables are snapshotted with ToArray so removal does not change the live node collection
    /// during iteration; nested tables are included, and a one-row table is always removed since
    /// nothing follows its header.
    /// </summary>
    private void RemoveEmptyTables(Document newDocument)
    {
      //Remove empty tables
      foreach (var tableAux in newDocument.GetChildNodes(NodeType.Table, true).ToArray())
      {
        var table = tableAux as Aspose.Words.Tables.Table;
        if (table != null && VerificateEmptyTable(table))
        {
          table.Remove();
        }
      }
    }

    /// <summary>
    /// A table counts as empty when no row after its first (header) row holds any text, which is
    /// what a region merged without data leaves (cell and paragraph marks aside).
    /// </summary>
    private static bool VerificateEmptyTable(Table table)
    {
      return table.Rows.Skip(1).All(row => row.GetText().Trim('\a', '\r', '\n', '\f', '\t', ' ').Length == 0);
    }

    /// <summary>
    /// Climbs from the node until its parent is a Table or a list-item Paragraph and returns that
    /// container; past the top the parent is null, which ends NumberOfParents.
    /// </summary>
    private Node GetParent(Node fieldStart)
    {
      Node result = fieldStart;
      while (result.ParentNode != null && !((result.ParentNode is Table) || (result.ParentNode is Paragraph && ((Paragraph)result.ParentNode).IsListItem)))
      {
        result = result.ParentNode;
      }

      if (result == null)
        return null;

      return result.ParentNode;
    }

    /// <summary>
    /// Each GetParent call restarts from the container just found; e.g. a field in a list item
    /// inside a body table cell counts the paragraph and the table, giving 2.
    /// </summary>
    private int NumberOfParents(FieldStart fieldStart)
    {
      Node result = fieldStart;
      int parents = 0;
      do
      {
        result = GetParent(result);
        if (result != null) parents++;
      } while (result != null);

      return parents;
    }

    private void GetLoadedTags(ITag[] tags, List<string> tagsLoaded, List<string> imageTags, String currentContainer)
    {
      // A tabled tag contributes its columns, not itself: tags [Name, Items{Price, Photo(image),
      // Sub{X}}] give Name, Items.Price, Items.Photo, Items.Sub.X, Items.Sub, and image path
      // Items.Photo. Each tag must be a NamedTag or the foreach cast throws.
      foreach (NamedTag tag in tags)
      {
        var tag1 = !string.IsNullOrEmpty(currentContainer) ? string.Format("{0}.{1}", currentContainer, tag.TagName) : tag.TagName;
        if (tag is TabledTag)
        {
          foreach (NamedTag inner in ((TabledTag)tag).Columns)
          {
            if (inner is ImageTag)
            {
              imageTags.Add(string.Format("{0}.{1}", tag1, inner.TagName));
            }
            else if (inner is TabledTag)
            {
              var imageTag = inner as TabledTag;
              GetLoadedTags(imageTag.Columns, tagsLoaded, imageTags, string.Format("{0}.{1}", tag1, inner.TagName));
            }
            tagsLoaded.Add(string.Format("{0}.{1}", tag1, inner.TagName));
          }
        }
        else
        {
          if (tag is ImageTag)
          {
            imageTags.Add(tag1);
          }
          tagsLoaded.Add(tag1);
        }
      }
    }

    private void PrepareDocument(Dictionary<ITag, IValue> tagWithValues)
    {
      var tagsLoaded = new List<string>();
      var imageTags = new List<string>();
      GetLoadedTags(tagWithValues.Keys.ToArray(), tagsLoaded, imageTags, string.Empty);
      TagsToExplicitLoad = tagsLoaded;
      ImageTagsToLoad = imageTags;
      // FindTags runs after both lists are set so it sees these paths; the flag is then cleared so
      // later calls skip this step.
      FindTags();
      _generateMergeFields = false;
    }

    private DataTable[] GetTabledValuesDataSource(Dictionary<ITag, IValue> tagWithValues)
    {
      var tabledTags = new List<DataTable>();

      // TabledTag tables come first, then ListedTag ones; matching is by exact type, so subclasses
      // of either are not picked up.
      GetTabledValuesDataSource(tagWithValues, typeof(TabledTag), tabledTags);
      GetTabledValuesDataSource(tagWithValues, typeof(ListedTag), tabledTags);

      return tabledTags.ToArray();
    }

    static void GetTabledValuesDataSource(Dictionary<ITag, IValue> tagWithValues, Type typeOfTabledTag, List<System.Data.DataTable> dataSources)
    {
      int nestingLevel = 0;
      bool firstLevel = true;
      var innerTablesQueue = new System.Collections.Generic.Queue<KeyValuePair<ITag, IValue>>();
      var tabledValues = tagWithValues.Where(tags => tags.Key.GetType() == typeOfTabledTag);

      // Breadth-first: each round turns the current pairs into tables and queues their nested
      // tabled cells, then stamps tables still at Level 0 with the round number, so top tags get 1
      // and their nested tables 2, until nothing is queued.
      do
      {
        nestingLevel++;
        if (innerTablesQueue.Count > 0)
        {
          tabledValues = innerTablesQueue.AsEnumerable();
          firstLevel = false;
        }

        innerTablesQueue = new System.Collections.Generic.Queue<KeyValuePair<ITag, IValue>>();
        GetTabledValuesDataSourceFromTabledTag(dataSources, innerTablesQueue, tabledValues, firstLevel);
        foreach ( System.Data.DataTable table in dataSources)
        {
          
          if ((int)table.ExtendedProperties["Level"] == 0)
          {
            table.ExtendedProperties["Level"] = nestingLevel;
          }
        }
      } while (innerTablesQueue.Count > 0);
    }

    private static void GetTabledValuesDataSourceFromTabledTag(List<System.Data.DataTable> dataSources, System.Collections.Generic.Queue<KeyValuePair<ITag, IValue>> innerTablesQueue, IEnumerable<KeyValuePair<ITag, IValue>> tabledValues, bool isFirstLevelTable)
    {
      DataRow row;
      System.Data.DataTable table;

      foreach (var pair in tabledValues)
      {
        var tabledTag = pair.Key as TabledTag;
        var tabledValue = pair.Value as TabledValue;
        // Each pair yields one table named after its tag; a nested tag is queued once per parent
        // row, so several tables in dataSources can share a name.
        table = new System.Data.DataTable(tabledTag.TagName);

        foreach (NamedTag n_tag in tabledTag.Columns)
        {
          if (!(n_tag is TabledTag))
          {
            // Nested tabled columns get no column; image columns hold byte arrays, all others
            // strings.
            if (n_tag is ImageTag)
              table.Columns.Add(new DataColumn(n_tag.TagName, typeof(byte[])));
            else
              table.Columns.Add(new DataColumn(n_tag.TagName, typeof(string)));
          }
        }

        foreach (var tabledValueRow in tabledValue.Rows)
        {
          row = table.NewRow();

          // Nested cells shift later values left: columns [A, Sub, B] put A at 0 and B at 2 - 1 =
          // 1.
          int countInnerTagsInATable = 0;

          for (int i = 0; i < tabledTag.Columns.ToArray().Count(); i++)
          {
            if (!(tabledTag.Columns[i] is TabledTag))
            {

              // The column's format is attached to the cell; without a culture it takes the
              // thread's UI culture, or the GlobalCulture setting when present in the Web
              // application.
              if (tabledTag.Columns[i].FormatForValues != null)
              {
                tabledValueRow.Cells[i].Formater = tabledTag.Columns[i].FormatForValues;
                if (tabledValueRow.Cells[i].Formater.Culture == null)
                {
                  var culture = Thread.CurrentThread.CurrentUICulture;
                  if (CAppSettings.PrireNorApplicationContext == ePrireNorApplication.Web && CSettingsFactory.Settings["GlobalCulture"] != null)
                  {
                    culture = CultureInfo.CreateSpecificCulture(CSettingsFactory.Settings["GlobalCulture"]);
                  }
                  tabledValueRow.Cells[i].Formater.Culture = culture;
                }
              }

              // For null or empty values an image column gets null, while other columns keep the
              // value as given.
              if (tabledValueRow.Cells[i].Value == null || tabledValueRow.Cells[i].Value.Equals(string.Empty))
              {
                if (tabledTag.Columns[i] is ImageTag)
                  row[i - countInnerTagsInATable] = null;
                else
                  row[i - countInnerTagsInATable] = tabledValueRow.Cells[i].Value;
              }
              else
              {
                row[i - countInnerTagsInATable] = tabledValueRow.Cells[i].Value;
              }
            }
            else
            {
              countInnerTagsInATable++;

              // Each row's nested cell is queued with its tag for the next round.
              innerTablesQueue.Enqueue(new KeyValuePair<ITag, IValue>(tabledTag.Columns[i], tabledValueRow.Cells[i]));
            }
          }

          table.Rows.Add(row);
        }
        // Level 0 marks the table as not yet stamped by the caller's round loop.
        table.ExtendedProperties.Add("Level", 0);
        dataSources.Add(table);
      }
    }

    private DataTable GetStringValuesDataSource(Dictionary<ITag, IValue> tagWithValues)
    {
      var table = new System.Data.DataTable("stringValues");
      // With no tags the table has no columns or rows; columns come from exact LiteralTag or
      // ImageTag keys named by the tag's first text form, so two tags sharing that name make
      // Columns.Add throw.
      if (tagWithValues.Keys.Count() > 0)
      {

        var ov = tagWithValues.Where(tags => tags.Key.GetType() == typeof(LiteralTag) || tags.Key.GetType() == typeof(ImageTag));
        string columnName = "";
        foreach (KeyValuePair<ITag, IValue> tag in ov)
        {
          columnName = tag.Key.ToTextForm()[0];
          if (tag.Key is ImageTag)
          {
            table.Columns.Add(new DataColumn(columnName, typeof(byte[])));
          }
          else
          {
            table.Columns.Add(new DataColumn(columnName, typeof(string)));
          }
        }

        var row = table.NewRow();
        // One row carries every simple value; literal values go through ToString, so they must not
        // be null.
        foreach (KeyValuePair<ITag, IValue> tag in ov)
        {
          columnName = tag.Key.ToTextForm()[0];
          if (tag.Key is ImageTag)
          {
            var byteImageValue = tag.Value.Value as byte[];
            // Empty or non-byte image values become null rather than an empty array.
            row[columnName] = byteImageValue != null && byteImageValue.Length > 0 ? byteImageValue : null;
          }
          else
            row[columnName] = tag.Value.Value.ToString();
        }

        table.Rows.Add(row);
      }

      return table;
    }
  }
}
