/*
 * Finds tags in every worksheet of the loaded workbook. A regex built from the open and close tag
 * strings drives Aspose Cells.Find from one match to the next. A FOREACH tag opens a table on a
 * stack, and END pops it into a TabledTag holding the tags collected inside it. Other tags become
 * LiteralTags with their sheet and cell addresses, placed in the innermost open table or at top
 * level. Table state is kept per worksheet.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Aspose.Cells;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates.Xlsx
{
	public class XlsxDocumentTemplate : XlsxDocument, IDocumentTemplate
	{
		public XlsxDocumentTemplate(): base()
		{
			this._tagType = new OpenCloseTagType(TagTypes.Default);
		}

		public XlsxDocumentTemplate(OpenCloseTagType tagType): base()
		{
			this._tagType = tagType;
		}

		#region IDocumentTemplate members

		protected OpenCloseTagType _tagType;

		public ITagType TagType
		{
			get { return this._tagType; }
			// Null is ignored. Any type other than exactly OpenCloseTagType, subclasses included,
			// throws TypeLoadException.
			set
			{
				if (value == null) return;
				if (!value.GetType().Equals(typeof(OpenCloseTagType)))
				{
					throw new TypeLoadException();
				}
				this._tagType = (OpenCloseTagType)value;
			}
		}

		public ITag[] FindTags()
		{
			this.IfNotLoadRaiseException();
			var tags = new List<NamedTag>();

			var regularExpression = this.CreateRegexByTagType();

			// RegexKey makes Find treat the pattern as a regular expression, and SearchNext
			// continues after the start cell.
			var options = new FindOptions { LookAtType = LookAtType.Contains, LookInType = LookInType.Values, SearchNext = true,  RegexKey = true};

			foreach (Worksheet workSheet in this._document.Worksheets)
			{
				FindTagsOnWoorksheet(regularExpression, workSheet, tags, options);
			}
			return tags.ToArray();
		}

		private void FindTagsOnWoorksheet(Regex regularExpression, Worksheet workSheet, List<NamedTag> tags, FindOptions findOptions)
		{
			var stackTables = new Stack<TabledTag>();
			var tagsInTables = new Dictionary<string, List<NamedTag>>();

			Cell customSearchStartCell = null;
			Cell cellFinded;
			// Passing the last found cell as the start moves each Find forward. The loop ends when
			// Find returns null.
			while ((cellFinded = workSheet.Cells.Find(regularExpression.ToString(), customSearchStartCell, findOptions)) != null)
			{
				customSearchStartCell = cellFinded;
				var cellValue = cellFinded.Value.ToString();
				var regexMatchColection = regularExpression.Matches(cellValue);
				foreach (Match matchedTag in regexMatchColection)
				{
					NamedTag tag;
					var tagName = this.GetTagName(matchedTag.Value);
					// The regex accepts whitespace, so names with spaces can match but are
					// rejected here.
					if (tagName.Contains(" ")) throw new TagWithSpacesException(tagName);
					if (this.isReservedWordForeach(tagName))
					{
						// The table name is the text after the first colon, so FOREACH:Rows gives
						// Rows. A name with no colon makes [1] throw. A repeated table name on one
						// sheet makes Dictionary.Add throw.
						var tableName = tagName.Split(':')[1];
						var table = new TabledTag(tableName, new ITag[] { });
						table.Properties.Add("start-cell", cellFinded.Name);
						stackTables.Push(table);
						tagsInTables.Add(tableName, new List<NamedTag>());
						continue;
					}
					if (this.isReservedWordEnd(tagName))
					{
						if (stackTables.Count == 0) throw new EndTagWithoutStartTagException();
						var newTag = stackTables.Pop();
						newTag.Columns = tagsInTables[newTag.TagName].ToArray();
						tag = newTag;
						tag.Properties.Add("sheet", workSheet.Index.ToString());
						tag.Properties.Add("sheet-name", workSheet.Name);
						tag.Properties.Add("end-cell", cellFinded.Name);
						// A table closed inside another table becomes a column of its parent
						// instead of a top-level tag.
						if (stackTables.Count > 0)
						{
							tagsInTables[stackTables.Peek().TagName].Add(tag);
							continue;
						}
						tags.Add(tag);
					}
					else
					{
						if (stackTables.Count > 0)
						{
							this.AddTag(tagName, workSheet, cellFinded, tagsInTables, stackTables.Peek().TagName);
							continue;
						}
						this.AddTag(tags, tagName, workSheet, cellFinded);
					}
				}
			}
		}

		protected Regex CreateRegexByTagType()
		{
			var openTagReplaced = ConvertToRegexString(this._tagType.OpenTag);
			var closeTagReplaced = ConvertToRegexString(this._tagType.CloseTag);
			// Matches the open tag, any run of word characters, commas, colons, pipes or
			// whitespace, and then the close tag. ConvertToRegexString escapes a tag only when it
			// is a single special character, so "{" and "}" give \{([\w,:|\s])*\}.
			return new Regex(string.Format("{0}([\\w,:|\\s])*{1}", openTagReplaced, closeTagReplaced));
		}

		private string GetTagName(string completeWord)
		{
			// Strips exactly one character from each end, so this assumes single-character open
			// and close tags. For example, {Name} gives Name.
			return completeWord.Substring(1, completeWord.Length - 2);
		}

		protected string ConvertToRegexString(string expression)
		{
			string regularExpression;
			if (IsRegexSpecialCharacter(expression))
			{
				regularExpression = @"\" + expression;
			}
			else
			{
				regularExpression = expression;
			}
			return regularExpression;
		}

		private bool IsRegexSpecialCharacter(string value)
		{
			var result = false;
			if ((value.Equals("|")) ||
				(value.Equals("+")) ||
				(value.Equals("?")) ||
				(value.Equals("*")) ||
				(value.Equals(".")) ||
				(value.Equals("[")) ||
				(value.Equals("]")) ||
				(value.Equals("$")) ||
				(value.Equals("^")) ||
				(value.Equals("(")) ||
				(value.Equals(")")) ||
				(value.Equals("{")) ||
				(value.Equals("}")))
			{
				result = true;
			}
			return result;
		}

		private bool isReservedWordForeach(string word)
		{
			word = word.ToUpper();
			// Any name containing FOREACH in any letter case counts, while END must match exactly
			// apart from case.
			return word.Contains("FOREACH");
		}

		private bool isReservedWordEnd(string word)
		{
			word = word.ToUpper();
			return word.Equals("END");
		}

		private void AddTag(string value, Worksheet workSheet, Cell cellFinded, Dictionary<string, List<NamedTag>> tagsInTable, string tableName)
		{
			this.AddTag(tagsInTable[tableName], value, workSheet, cellFinded);
		}

		private void AddTag(List<NamedTag> tags, string value, Worksheet workSheet, Cell cellFinded)
		{
			// A repeated tag name on the same sheet reuses one tag. Occurrences are stored as
			// cell, cell_2, cell_3, and so on, so a third occurrence gets cell_3.
			var tag = (tags.Find(t => t.TagName.Equals(value) && t.Properties["sheet-name"].Equals(workSheet.Name)));
			if (tag == null)
			{
				tag = new LiteralTag(value);
				tag.Properties.Add("sheet", workSheet.Index.ToString());
				tag.Properties.Add("sheet-name", workSheet.Name);
				tags.Add(tag);
			}
			var index = 0;
			string cell;
			do
			{
				index++;
				cell = index == 1 ? "cell" : string.Format("cell_{0}", index);
			} while (tag.Properties.ContainsKey(cell));

			tag.Properties.Add(cell, cellFinded.Name);
		}
		#endregion
	}
}
