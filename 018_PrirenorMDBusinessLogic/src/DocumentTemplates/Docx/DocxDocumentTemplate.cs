/*
 * Turns a DOCX template whose placeholders use open and close delimiters into an Aspose
 * merge-field template, and lists the tags it holds. FindTags works on a copy of the loaded
 * document. It runs a DocumentPreRenderGenerator pass and FixRuns, then a
 * DocumentReplaceCustomTags pass that records which runs hold tags, then replaces the tag text in
 * those runs with MERGEFIELD fields. Tags are read back from the merge fields, with
 * TableStart/TableEnd regions nested into TabledTag objects. Load reads existing merge fields the
 * same way, so a template that already uses fields yields tags without FindTags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using Aspose.Words;
using Aspose.Words.Fields;
using Aspose.Words.Tables;
using System.Text.RegularExpressions;
using Aspose.Words.Replacing;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates.Docx
{
	public class DocxDocumentTemplate : DocxDocument, IDocumentTemplate
	{
		public List<string> TagsToExplicitLoad
		{
			get
			{
				return _tagsToExplicitLoad;
			}
			set
			{
				_tagsToExplicitLoad = value;
			}
		}

		public List<string> ImageTagsToLoad
		{
			get { return _imageTags; }
			set { _imageTags = value; }
		}
		
		public ITagType TagType
		{
			get { return _tagType; }
			set
			{
				// Only the exact type OpenCloseTagType is accepted, so subclasses are rejected
				// too; null leaves the current tag type unchanged.
				if (value != null && !value.GetType().Equals(typeof(OpenCloseTagType)))
				{
					throw new TypeLoadException();
				}

				_tagType = (OpenCloseTagType)value ?? _tagType;
			}
		}

		private OpenCloseTagType _tagType;
		private ITag[] _tags;
		/// <summary>
		/// The working copy that all searches and field insertions change; it is the loaded
		/// document itself only when _useOriginal is set.
		/// </summary>
		protected Document _documentChanged;
		protected bool _useOriginal;
		private List<string> _tagsToExplicitLoad = new List<string>();
		private List<string> _imageTags = new List<string>();

        public DocxDocumentTemplate()
        {
            _tagType = new OpenCloseTagType(TagTypes.Default);
        }

		public DocxDocumentTemplate(OpenCloseTagType tagType)
		{
			_tagType = tagType;
		}

		public ITag[] FindTags()
		{
			IfNotLoadRaiseException();
			// A fresh working copy is made on each call, so repeated FindTags calls start from the
			// loaded document rather than from the previous result.
			LoadDocumentInternal();			
			DocumentPreRenderGenerator preRenderFields = new DocumentPreRenderGenerator();
			FindReplaceOptions options = new FindReplaceOptions { ReplacingCallback = preRenderFields, UseLegacyOrder = true };
			// Both passes use the same regex and options, so the replacer sees the text as the
			// first pass left it.
			_documentChanged.Range.Replace(CreateRegexByTagType(), string.Empty, options);
			preRenderFields.FixRuns(_documentChanged);


			DocumentReplaceCustomTags replacer = new DocumentReplaceCustomTags(ReplaceWith.MERGEFIELDS);

			// Empty lists are not passed on, so the replacer keeps its default of handling every
			// tag.
			if (_tagsToExplicitLoad.Count > 0)
			{
				replacer.TagsToExplicitLoad = _tagsToExplicitLoad;
			}

			if (_imageTags.Count > 0)
			{
				replacer.ImageTags = _imageTags;

			}

			// If no run holds a tag, the tags gathered at load time are returned unchanged.
			if (HasOpenCloseTags(replacer))
			{				
				ReplaceOpenCloseTagWithMergeFields(replacer);
				_tags = GetTagsFromMergeFields();
			}

			return _tags;
		}

		public IDocument ReplaceTags(Dictionary<ITag, IValue> tagWithValues)
		{
			IfNotLoadRaiseException();
			IfNullRaiseException(tagWithValues);
			throw new NotSupportedException();
		}

		public new void Load(string path)
		{
			base.Load(path);
			LoadDocumentInternal();
			_tags = GetTagsFromMergeFields();
		}

		public new void Load(byte[] documentBytes)
		{
			base.Load(documentBytes);
			LoadDocumentInternal();
			_tags = GetTagsFromMergeFields();
		}

		protected Regex CreateRegexByTagType()
		{
			var fullExpression = BuildFullExpression();
			return new Regex(fullExpression);
		}

		private string BuildFullExpression()
		{
			string regexOpenTagString = ConvertToRegexString(_tagType.OpenTag);
			string regexCloseTagString = ConvertToRegexString(_tagType.CloseTag);
			// With OpenTag "{" and CloseTag "}" the pattern is "\{([\w,:|\s])*\}", which matches
			// word characters, commas, colons, pipes and whitespace between the delimiters.
			return string.Format("{0}([\\w,:|\\s])*{1}", regexOpenTagString, regexCloseTagString);
		}

		private void LoadDocumentInternal()
		{
			if (_useOriginal)
			{
				_documentChanged = _document; ;
			}
			else
			{
				_documentChanged = _document.Clone();
			}
		}

		private ITag[] GetTagsFromMergeFields()
		{
			string fieldName;			
			string currentRegionName = string.Empty;
			bool inTableRegion = false;
			List<ITag> tags = new List<ITag>();
			Stack<string> regionStack = new Stack<string>();
			Dictionary<string, List<NamedTag>> tableStack = new Dictionary<string, List<NamedTag>>();
			
			// Fields are visited in document order, so the region stack mirrors
			// TableStart/TableEnd nesting. Example: TableStart:Orders, Qty, TableStart:Lines,
			// Price, TableEnd:Lines, TableEnd:Orders yields one TabledTag Orders holding
			// LiteralTag Qty and TabledTag Lines with Price.
			foreach (FieldStart tempNode in _documentChanged.GetChildNodes(NodeType.FieldStart, true))
			{

				if (tempNode.FieldType == FieldType.FieldMergeField)
				{
					fieldName = GetFieldName(tempNode);
					// Fields whose code lacks "\* MERGEFORMAT" are skipped.
					if (fieldName == null)
						continue;
					
					if (IsTableStartFieldForTable(fieldName))
					{						
						// "TableStart:Orders" gives "Orders"; reusing a region name anywhere in
						// the document throws TagNameRepeatedTagException.
						currentRegionName = fieldName.Split(':')[1];
						regionStack.Push(currentRegionName);
						if (tableStack.ContainsKey(currentRegionName))
						{
							throw new TagNameRepeatedTagException(currentRegionName);
						}
						tableStack.Add(currentRegionName, new List<NamedTag>());
						inTableRegion = true;
						continue;
					}

					if (IsTableEndFieldForTable(fieldName))
					{
						// The end field's name is not compared with the popped region; the
						// innermost open region is the one that gets closed.
						if (regionStack.Count == 0)
						{
							throw new EndTagWithoutStartTagException();
						}
						string poppedRegion = regionStack.Pop();						
						inTableRegion = regionStack.Count > 0;

						if (regionStack.Count > 0)
						{
							// A closed nested region becomes one entry of its parent; only
							// top-level regions go into the result list.
							tableStack[regionStack.Peek()].Add(new TabledTag(poppedRegion, tableStack[poppedRegion].ToArray()));
						}
						else
						{
							AddTag(new TabledTag(poppedRegion, tableStack[poppedRegion].ToArray()), tags);
						}

						continue;
					}
				
					if (inTableRegion)
					{
						tableStack[regionStack.Peek()].Add(new LiteralTag(fieldName));
					}
					else
					{
						// AddTag drops top-level duplicates, while duplicates inside a region are
						// kept.
						AddTag(new LiteralTag(fieldName), tags);
					}
				}
			}

			// The order comes from the tag types' own comparison.
			tags.Sort();
			return tags.ToArray();
		}

		private bool IsTableEndFieldForTable(string nodeText)
		{
			return nodeText.Contains("TableEnd:");
		}

		private bool IsTableStartFieldForTable(string nodeText)
		{
			return nodeText.Contains("TableStart:");
		}

		private bool IsTableEndFieldForList(string nodeText)
		{
			return nodeText.Contains("TableEnd:List");
		}

		private bool IsTableStartFieldForList(string nodeText)
		{
			return nodeText.Contains("TableStart:List");
		}

		private string GetFieldName(Node textFieldNode)
		{
			const string startFieldName = "MERGEFIELD ";
			const string endFieldName = "\\* MERGEFORMAT";
			string fieldName;
			// Reads the text of the node after the FieldStart, taken to be the field code.
			// Example: "MERGEFIELD Name \* MERGEFORMAT" has the marker at index 16, so the length
			// is 16 - 12 = 4 and the result is "Name". This relies on the text starting with
			// "MERGEFIELD " and having one space before the marker.
			string temp = textFieldNode.NextSibling.ToString(SaveFormat.Text);
			//MERGEFIELD fieldName \* MERGEFORMAT
			int endIndex = temp.IndexOf(endFieldName);

			if (endIndex != -1)
			{
				fieldName = temp.Substring(startFieldName.Length, endIndex - (startFieldName.Length + 1));
				return fieldName;
			}

			return null;
		}

		private static void AddTag(ITag tag, List<ITag> tags)
		{
			// Duplicate detection goes through tags.Contains, so it depends on how the tag types
			// define equality.
			if (!tags.Contains(tag))
			{
				tags.Add(tag);
			}
		}

		private bool HasOpenCloseTags(DocumentReplaceCustomTags replacer)
		{
			var options = new FindReplaceOptions { ReplacingCallback = replacer, UseLegacyOrder = true };
			_documentChanged.Range.Replace(CreateRegexByTagType(), string.Empty, options);
			// The pass only records nodes; true means at least one run holds a recognised tag.
			return replacer.BasicNodesFinded.Count > 0;
		}

		private string ConvertToRegexString(string expression)
		{
			string regexString;

			// Only a delimiter that is one special character gets escaped; longer delimiters are
			// used verbatim.
			if (IsRegexSpecialCharacter(expression))
			{
				regexString = @"\" + expression;
			}
			else
			{
				regexString = expression;
			}

			return regexString;
		}

		private bool IsRegexSpecialCharacter(string value)
		{
			bool special = false;

			if (value.Equals("|") || value.Equals("+") || value.Equals("?") || value.Equals("*") || value.Equals(".") ||
				value.Equals("[") || value.Equals("]") || value.Equals("$") || value.Equals("^") || value.Equals("(") ||
				value.Equals(")") || value.Equals("{") || value.Equals("}"))
			{
				special = true;
			}

			return special;
		}

		private void ReplaceOpenCloseTagWithMergeFields(DocumentReplaceCustomTags replacer)
		{
			var builder = new DocumentBuilder(_documentChanged);
			// Each recorded run has every tag match removed from its text. An emptied shallow
			// clone is then inserted before the run, and the builder moves there to insert the
			// recorded fields, so the fields land where the run began and any leftover text
			// follows them.
			foreach (Node tempNode in replacer.BasicNodesFinded.Keys)
			{
				((Run)tempNode).Text = Regex.Replace(tempNode.Range.Text, BuildFullExpression(), string.Empty);
				var tempToInsertNode = tempNode.Clone(false) as Run;
				tempToInsertNode.Text = string.Empty;
				tempNode.ParentNode.InsertBefore(tempToInsertNode, tempNode);
				builder.MoveTo(tempToInsertNode);
				if (replacer.BasicNodesFinded[tempNode].ToString().ToString().Contains("|"))
				{
					foreach (string strName in replacer.BasicNodesFinded[tempNode].ToString().ToString().Split(new[] { '|' }))
					{
						builder.InsertField(strName);
					}
				}
				else
				{
					builder.InsertField(replacer.BasicNodesFinded[tempNode].ToString());
				}
			}

			// Region markers without fields stay as text; only the reserved-word marker is removed
			// from them.
			foreach (Node node in replacer.ReservedNodesNotChanged)
			{
				((Run)node).Text = node.Range.Text.Replace(DocumentReplaceCustomTags.REPLACING_STRING_FOR_RESERVED_WORDS, String.Empty);
			}
		}

		private void GenerateMergeFieldsForTables()
		{
			int tableCount = 1;
			var builder = new DocumentBuilder(_documentChanged);

			// Only tables containing a field get a region, numbered Table1, Table2 and so on in
			// document order.
			foreach (Table table in _documentChanged.GetChildNodes(NodeType.Table, true))
			{
				if (HasMergeFields(table))
				{
					CreateTableStartField(tableCount, builder, table);
					CreateTableEndField(tableCount++, builder, table);
				}
			}
		}

		private void GenerateMergeFieldsForLists()
		{
			int listCount = 1;
			bool inList;
			var builder = new DocumentBuilder(_documentChanged);
			inList = false;
			Paragraph lastParagraph = null;
			// Within a stretch of consecutive list paragraphs, a region starts at the first
			// paragraph that has a field. It ends at the last list paragraph before a non-list
			// paragraph, and regions are named List1, List2 and so on. A list still open at the
			// end is closed on the last paragraph.
			foreach (Paragraph paragraph in _documentChanged.GetChildNodes(NodeType.Paragraph, true))
			{
				if (paragraph.IsListItem)
				{
					if (HasMergeFields(paragraph))
					{
						if (!inList)
						{
							inList = true;
							CreateTableStartField(listCount, builder, paragraph);
						}
					}
				}
				else if (inList && lastParagraph.IsListItem)
				{
					inList = false;
					CreateTableEndField(listCount++, builder, lastParagraph);
				}

				lastParagraph = paragraph;
			}

			if (inList)
			{
				CreateTableEndField(listCount, builder, lastParagraph);
			}
		}

		private void CreateTableEndField(int listCount, DocumentBuilder builder, Paragraph paragraph)
		{
			builder.MoveTo(paragraph);
			builder.InsertField(CreateTableEndFieldString("List" + listCount));
		}

		private void CreateTableStartField(int listCount, DocumentBuilder builder, Paragraph paragraph)
		{
			builder.MoveTo(GetFirstFieldNode(paragraph));
			builder.InsertField(CreateTableStartFieldString("List" + listCount));
		}

		private void CreateTableEndField(int tableCount, DocumentBuilder builder, Table table)
		{
			builder.MoveTo(GetLastFieldNode(table));
			builder.InsertField(CreateTableEndFieldString("Table" + tableCount));
		}

		private void CreateTableStartField(int tableCount, DocumentBuilder builder, Table table)
		{
			builder.MoveTo(GetFirstFieldNode(table));
			builder.InsertField(CreateTableStartFieldString("Table" + tableCount));
		}

		private string CreateTableEndFieldString(string tableName)
		{
			return string.Format("MERGEFIELD TableEnd:{0} \\* MERGEFORMAT", tableName);
		}

		private string CreateTableStartFieldString(string tableName)
		{
			return string.Format("MERGEFIELD TableStart:{0} \\* MERGEFORMAT", tableName);
		}

		private Node GetFirstFieldNode(Paragraph paragraph)
		{
			return paragraph.FirstChild;
		}

		private Node GetFirstFieldNode(Table table)
		{
			Node temp = null;
			// Every row is visited, so the result is the first FieldStart of the last row that
			// holds a field, or null if no row does.
			foreach (Row row in table.Rows)
			{
				if (HasMergeFields(row))
				{
					temp = row.GetChild(NodeType.FieldStart, 0, true);
				}
			}

			return temp;
		}

		private Node GetLastFieldNode(Table table)
		{
			Node temp = null;

			// Likewise returns the parent of the last FieldEnd in the last row that holds a field,
			// or null.
			foreach (Row row in table.Rows)
			{
				if (HasMergeFields(row))
				{
					temp = row.GetChild(NodeType.FieldEnd, -1, true).ParentNode;
				}
			}

			return temp;
		}

		private bool HasMergeFields(Row row)
		{
			return row.GetChildNodes(NodeType.FieldStart, true).Count > 0;
		}

		private bool HasMergeFields(Table table)
		{
			return table.GetChildNodes(NodeType.FieldStart, true).Count > 0;
		}

		private bool HasMergeFields(Paragraph paragraph)
		{
			return paragraph.GetChildNodes(NodeType.FieldStart, true).Count > 0;
		}
	}
}
