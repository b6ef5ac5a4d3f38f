/*
 * Scans the loaded text with a regex built from the tag type's open and close markers and turns
 * the matches into a tag tree. Two parallel stacks track the open blocks: one holds each block's
 * TabledTag, the other holds the list collecting that block's columns. A Foreach match pushes onto
 * both stacks. An End match pops both and adds the finished table to the enclosing list, or to the
 * top-level result. Any other name becomes a LiteralTag in the current list.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates.Txt
{
	/// <summary>
	/// Plain-text template: finds the [Tag] placeholders and the [Foreach:Name] ... [End] blocks of
	/// the text, as XlsxDocumentTemplate does on a worksheet. A block closing inside another block
	/// becomes a column of the outer one; a tag name is returned once per level.
	/// </summary>
	public class TxtDocumentTemplate : TxtDocument, IDocumentTemplate
	{
		public TxtDocumentTemplate() : base()
		{
			// Without an argument, the template uses the open and close markers of
			// TagTypes.Default.
			this._tagType = new OpenCloseTagType(TagTypes.Default);
		}

		public TxtDocumentTemplate(OpenCloseTagType tagType) : base()
		{
			this._tagType = tagType;
		}

		#region IDocumentTemplate members

		protected OpenCloseTagType _tagType;

		public ITagType TagType
		{
			get { return this._tagType; }
			set
			{
				// A null value is ignored and keeps the current tag type. The type check is exact,
				// so a subclass of OpenCloseTagType also throws TypeLoadException.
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
			var stackTables = new Stack<TabledTag>();
			var tagsInTables = new Stack<List<NamedTag>>();

			foreach (Match matchedTag in this.CreateRegexByTagType().Matches(_document.ToString()))
			{
				// The text between the markers is trimmed, and any space left inside it throws, so
				// "[ Name ]" is read as "Name" but "[Foreach: Orders]" throws.
				var tagName = this.GetTagName(matchedTag.Value).Trim();
				if (tagName.Contains(" ")) throw new TagWithSpacesException(tagName);
				// The target list is chosen before the Foreach and End checks; it is only used for
				// plain tags.
				var currentTags = stackTables.Count > 0 ? tagsInTables.Peek() : tags;

				if (tagName.ToUpper().Contains("FOREACH"))
				{
					// The block name is the text after the first colon: "[Foreach:Orders]" opens a
					// table named "Orders".
					stackTables.Push(new TabledTag(tagName.Split(':')[1].Trim(), new ITag[] { }));
					tagsInTables.Push(new List<NamedTag>());
					continue;
				}
				// End is matched case-insensitively and must be the whole name.
				if (tagName.ToUpper().Equals("END"))
				{
					if (stackTables.Count == 0) throw new EndTagWithoutStartTagException();
					var table = stackTables.Pop();
					// The table's columns are the tags collected since its own Foreach, including
					// nested tables.
					table.Columns = tagsInTables.Pop().ToArray();
					(stackTables.Count > 0 ? tagsInTables.Peek() : tags).Add(table);
					continue;
				}
				// Names are de-duplicated only within the current list: the same name inside a
				// block and outside it gives two tags. Tables are never de-duplicated.
				if (currentTags.Find(t => t.TagName.Equals(tagName)) == null)
				{
					currentTags.Add(new LiteralTag(tagName));
				}
			}
			return tags.ToArray();
		}

		#endregion

		protected Regex CreateRegexByTagType()
		{
			var openTagReplaced = ConvertToRegexString(this._tagType.OpenTag);
			var closeTagReplaced = ConvertToRegexString(this._tagType.CloseTag);
			// Matches the escaped open marker, then any run of word characters, commas, colons,
			// pipes or whitespace, then the close marker. With [ and ], "[Name]" matches but
			// "[a-b]" does not.
			return new Regex(string.Format("{0}([\\w,:|\\s])*{1}", openTagReplaced, closeTagReplaced));
		}

		private string GetTagName(string completeWord)
		{
			// Cuts off the open and close markers by their lengths.
			return completeWord.Substring(this._tagType.OpenTag.Length, completeWord.Length - this._tagType.OpenTag.Length - this._tagType.CloseTag.Length);
		}

		protected string ConvertToRegexString(string expression)
		{
			return Regex.Escape(expression);
		}
	}
}
