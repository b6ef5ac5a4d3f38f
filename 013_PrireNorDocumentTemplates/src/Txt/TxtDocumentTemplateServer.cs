/*
 * Fills a plain-text template. ReplaceTags copies the loaded text, substitutes literal and image
 * tags, and expands each [Foreach:Name] … [End] block once per row of its table value. It then
 * strips leftover Foreach and End markers and returns a new TxtDocument. GetEndCounter finds a
 * block's matching [End] by counting nested Foreach and End tags, GetCollectionTemplate extracts
 * the block body, and ReplaceTabledTag renders the rows, recursing for nested tables. The rendered
 * rows replace the whole block, which is found by temporarily marking its matching [End] with
 * [Remove].
 */
using Prirenor.MD.BusinessLogic.DocumentTemplates;
using Prirenor.MD.BusinessLogic.DocumentTemplates.Txt;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace PrireNor.DocumentTemplates.Txt
{
    public class TxtDocumentTemplateServer : TxtDocumentTemplate, IDocumentTemplateServer
    {
        /// <summary>
        /// Matches any bracketed tag, shortest first, so "[A] x [B]" gives two matches rather than
        /// one.
        /// </summary>
        private const string TagsPattern = @"\[(.*?)\]";
        private const string EndTag = @"[End]";
        /// <summary>
        /// Placed after a block's matching [End] so the block's full extent can be cut out; the
        /// same replacement that inserts the rows consumes it.
        /// </summary>
        private const string RemoveTag = @"[Remove]";

        #region IDocumentTemplateServer Members

        public string TemplateName
        {
            get;
            set;
        }

        /// <summary>
        /// Works on a copy of the loaded text. Simple tags go first, then tables, then cleanup.
        /// Tables need their Foreach and End markers, so removing reserved words has to come last.
        /// </summary>
        public IDocument ReplaceTags(Dictionary<ITag, IValue> tagWithValues)
        {
            IfNotLoadRaiseException();

            TxtDocument.IfNullRaiseException(tagWithValues);

            var document = _document.ToString();

            document = ReplaceSimpleTags(document, tagWithValues);
            document = ReplaceTabledTags(document, tagWithValues);
            document = RemoveReservedWords(document);

            var documentRender = new TxtDocument();
            documentRender.SetText(document);

            return documentRender;
        }

        private string ReplaceSimpleTags(string text, Dictionary<ITag, IValue> tagWithValues)
        {
            // Only keys whose runtime type is exactly LiteralTag or ImageTag are used; subclasses
            // are skipped.
            foreach (var tag in tagWithValues.Where(tags => tags.Key.GetType() == typeof(LiteralTag) || tags.Key.GetType() == typeof(ImageTag)))
            {
                text = ReplaceTag(text, tag.Key as NamedTag, tag.Value);
            }
            return text;
        }

        private string RemoveReservedWords(string document)
        {
            var regexReservedWords = this.CreateRegexByTagTypeReservedWords();
            return regexReservedWords.Replace(document, string.Empty);
        }

        private string ReplaceTabledTags(string text, Dictionary<ITag, IValue> tagWithValues)
        {
            // Uses the same exact-type filter. Each table is rendered against the text as it
            // stands after earlier tables were replaced.
            var tabledTags = tagWithValues.Where(tags => tags.Key.GetType() == typeof(TabledTag));
            for (var indexTabledTag = 0; indexTabledTag < tabledTags.Count(); indexTabledTag++)
            {
                var tabledTag = tabledTags.ElementAt(indexTabledTag);
                var resultToReplaceCollection = new StringBuilder(string.Empty);
                ReplaceTabledTag(text, tabledTag.Key as TabledTag, tabledTag.Value as TabledValue, ref resultToReplaceCollection);

                // The whole block, from its [Foreach:Name] through its matching [End], is swapped
                // for the rendered rows; with no rows it becomes empty.
                text = ReplaceCollectionWith(text, tabledTag.Key as TabledTag, resultToReplaceCollection);
            }
            return text;
        }

        /// <summary>
        /// AddRemoveTag marks the block's end, then the span from the Foreach tag to the end of
        /// [Remove] is cut. For "a [Foreach:T] x [End] b", the span is "[Foreach:T] x [End]
        /// [Remove]" and the result is "a " + rows + " b". The first [Remove] in the text must be
        /// the one just added.
        /// </summary>
        private string ReplaceCollectionWith(string text, TabledTag tabledTag, StringBuilder result)
        {
            int forEachIndex;
            int removeLength;
            int removeIndex;

            text = AddRemoveTag(text, tabledTag, out forEachIndex, out removeLength, out removeIndex);

            var templateToReplace = text.Substring(forEachIndex, removeIndex + removeLength - forEachIndex);
            // String.Replace swaps every identical copy of that span, not just the one located.
            return text.Replace(templateToReplace, result.ToString());
        }

        /// <summary>
        /// Appends one rendered copy of the block body per row to result. Columns are matched to
        /// cells by index, so row.Cells must line up with tabledTag.Columns. A column that is
        /// itself a TabledTag is expanded recursively inside the row copy, and an empty inner table
        /// removes its block. With no rows, result stays empty.
        /// </summary>
        private void ReplaceTabledTag(string text, TabledTag tabledTag, TabledValue tabledValue, ref StringBuilder result)
        {
            var collectionStartTag = string.Format("[Foreach:{0}]", tabledTag.TagName);

            var template = GetCollectionTemplate(text, collectionStartTag);
            if (tabledValue.Rows.Count() > 0)
            {
                foreach (var row in tabledValue.Rows)
                {
                    var tempTemplate = template;
                    for (var cellIndex = 0; cellIndex < tabledTag.Columns.Length; cellIndex++)
                    {
                        var column = tabledTag.Columns[cellIndex] as TabledTag;
                        if (column == null)
                        {
                            tempTemplate = ReplaceTag(tempTemplate, tabledTag.Columns[cellIndex] as NamedTag, row.Cells[cellIndex]);
                        }
                        else
                        {
                            var innerTabled = row.Cells[cellIndex] as TabledValue;
                            if (innerTabled.Rows.Count() > 0)
                            {
                                var resultToReplaceCollection = new StringBuilder();
                                ReplaceTabledTag(tempTemplate, column, innerTabled, ref resultToReplaceCollection);
                                tempTemplate = ReplaceCollectionWith(tempTemplate, column, resultToReplaceCollection);
                            }
                            else
                            {
                                tempTemplate = ReplaceCollectionWith(tempTemplate, column, new StringBuilder());
                            }
                        }
                    }
                    // Trailing whitespace, including the line break before [End], is trimmed, and
                    // each row then ends with one line break.
                    result.AppendLine(tempTemplate.TrimEnd());
                }
            }
        }

        /// <summary>
        /// Inserts the [Remove] mark after the block's matching [End]. It then reports, within the
        /// marked text, where the block starts, where the mark sits and the mark's length (8).
        /// </summary>
        private static string AddRemoveTag(string tempTemplate, TabledTag innerTabledTag, out int forEachIndex, out int removeLength, out int removeIndex)
        {
            var collectionStartTag = string.Format("[Foreach:{0}]", innerTabledTag.TagName);

            tempTemplate = ReplaceMyCollection(tempTemplate, collectionStartTag);
            forEachIndex = tempTemplate.IndexOf(collectionStartTag);
            removeLength = RemoveTag.Length;
            removeIndex = tempTemplate.IndexOf(RemoveTag);
            return tempTemplate;
        }

        /// <summary>
        /// Whitespace is allowed between the tag name and the open or close marks. The name goes
        /// into the pattern unescaped, so it is read as a regex. The text is returned unchanged when
        /// the value is neither a StringValue nor a ByteValue.
        /// </summary>
        private string ReplaceTag(string text, NamedTag tag, IValue value)
        {
            var result = text;
            // Built on each call from _tagType's open and close marks, passed through
            // ConvertToRegexString, around the tag name.
            var regex = new Regex(string.Format("{0}(\\s)*{1}(\\s)*{2}", ConvertToRegexString(_tagType.OpenTag), tag.TagName, ConvertToRegexString(_tagType.CloseTag)));
            var stringValue = value as StringValue;
            var imageValue = value as ByteValue;

            if (stringValue != null)
            {
                var valueToReplace = text.ToString();
                var replacement = stringValue.Value.ToString();
                // A MatchEvaluator is used so a "$" in the value is inserted literally instead of
                // being read as a substitution group.
                result = regex.Replace(valueToReplace, match => replacement);
            }

            // For images, this replacement is reserved
            // Because this logic is implemented by Aspose Library
            else if (imageValue != null)
            {
                var imagetValue = string.Empty;
                var valueToReplace = text.ToString();
                result = regex.Replace(valueToReplace, imagetValue);
            }

            return result;
        }

        /// <summary>
        /// Matches an open mark, then either Foreach, a colon and a name made of word characters,
        /// commas and whitespace, or End, and then a close mark. Whitespace may surround the
        /// keywords.
        /// </summary>
        protected Regex CreateRegexByTagTypeReservedWords()
        {
            var open = ConvertToRegexString(_tagType.OpenTag);
            var close = ConvertToRegexString(_tagType.CloseTag);
            return new Regex(string.Format("{0}((\\s)*Foreach(\\s)*:([\\w,\\s])*|(\\s)*End(\\s)*){1}", open, close));
        }

        /// <summary>
        /// Returns the body between collectionName's first occurrence and its matching [End], with
        /// nested blocks kept. For "[Foreach:A] x [Foreach:B] y [End] z [End] w", endCounter is 2
        /// and the body is " x [Foreach:B] y [End] z ".
        /// </summary>
        public static string GetCollectionTemplate(string text, string collectionName)
        {
            var endCounter = GetEndCounter(text, collectionName);
            var indexCollection = text.IndexOf(collectionName);
            var textByIndex = text.Substring(indexCollection);
            var length = collectionName.Length;
            var textAfterForeach = textByIndex.Substring(length);
            return SplitAtOccurence(textAfterForeach, EndTag, endCounter);
        }

        /// <summary>
        /// Returns input up to, but not including, the occurence-th separator. "a|b|c" with "|" and
        /// 2 gives "a|b", and 0 gives an empty string. The piece after the final separator is never
        /// added.
        /// </summary>
        public static string SplitAtOccurence(string input, string separator, int occurence)
        {
            var split = input.Split(new[] { separator }, StringSplitOptions.None);
            var res = "";
            for (int i = 0; i < split.Length - 1; i++)
            {
                if (i < occurence)
                {
                    if (i == occurence - 1)
                    {
                        res += split[i];
                    }
                    else
                    {
                        res += split[i] + separator;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Counts [End] tags from the collection's first occurrence until they equal the Foreach
        /// tags seen; that point is the block's matching [End], and the count is its rank. Throws
        /// when the collection is absent or the two counts never meet.
        /// </summary>
        public static int GetEndCounter(string text, string collectionName)
        {
            var indexCollection = text.IndexOf(collectionName);
            if (indexCollection != -1)
            {
                var textByIndex = text.Substring(indexCollection);
                var tagsFound = Regex.Matches(textByIndex, TagsPattern).Cast<Match>()
                    .Select(m => m.Value)
                    .ToArray();
                int endCounter = 0;
                int foreachCounter = 0;

                for (var tag = 0; tag < tagsFound.Length; tag++)
                {
                    var currentTag = tagsFound[tag];
                    if (currentTag.Contains("[Foreach:"))
                    {
                        foreachCounter++;
                    }
                    if (currentTag.Equals(EndTag))
                    {
                        endCounter++;
                        // Stopping here keeps later, unrelated blocks out of the count.
                        if (endCounter == foreachCounter)
                            break;
                    }
                }
                if (endCounter != foreachCounter)
                {
                    throw new Exception(string.Format("Please validate {0} [End] Tags in your Template", collectionName));
                }
                return endCounter;
            }
            throw new Exception(string.Format("Collection {0} was not found.", collectionName)); ;
        }

        /// <summary>
        /// Rewrites the text from collectionName onward with " [Remove]" after the block's matching
        /// [End]; every other [End] is put back unchanged. Splitting "[Foreach:A] x [End] y" on
        /// [End] gives ["[Foreach:A] x ", " y"], and with endCounter 1 that becomes "[Foreach:A] x
        /// [End] [Remove] y".
        /// </summary>
        public static string ReplaceMyCollection(string text, string collectionName)
        {
            var endCounter = GetEndCounter(text, collectionName);
            var indexCollection = text.IndexOf(collectionName);
            var textByIndex = text.Substring(indexCollection);
            var sections = textByIndex.Split(new string[] { EndTag }, StringSplitOptions.None);

            List<string> sectionList = new List<string>();

            for (int i = 0; i < sections.Length; i++)
            {
                if (i < endCounter)
                {
                    if (i == endCounter - 1)
                    {
                        sectionList.Add(sections[i] + "[End] " + RemoveTag);
                    }
                    else
                    {
                        sectionList.Add(sections[i] + EndTag);
                    }
                }
                else
                {
                    // last part
                    if (i == (sections.Length - 1))
                    {
                        sectionList.Add(sections[i]);
                    }
                    else
                    {
                        sectionList.Add(sections[i] + EndTag);
                    }
                }
            }

            // The suffix that starts at the first occurrence is replaced by its marked copy.
            return text.Replace(textByIndex, string.Join("", sectionList));
        }

        #endregion IDocumentTemplateServer Members
    }
}
