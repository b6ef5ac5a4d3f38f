/*
 * Collects, during an Aspose.Words find-and-replace pass, each text run that holds a delimited tag
 * together with the field code that should replace it, without editing the text: Replacing returns
 * Skip for every match and stores run-to-code pairs in BasicNodesFinded. In MERGEFIELDS mode a
 * "Foreach:" tag pushes a region and extends a dotted path such as "Orders.Lines". A plain tag
 * becomes a MERGEFIELD code and marks that path and its parents as holding fields. The matching
 * "End" pops the region and emits TableStart/TableEnd codes only if the region held a field;
 * otherwise both runs go to ReservedNodesNotChanged. State carries across matches, so one instance
 * serves one pass in match order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Aspose.Words;
using Aspose.Words.Replacing;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates.Docx
{
	public class DocumentReplaceCustomTags : IReplacingCallback
	{
		/// <summary>
		/// Keys are matched runs; values are field codes, with several codes for one run joined by
		/// "|".
		/// </summary>
		public Hashtable BasicNodesFinded { get; set; }
		public Node[] ReservedNodesNotChanged { get { return _reservedNodesNotChanged.ToArray(); } }
		public List<string> TagsToExplicitLoad
		{
			get
			{
				return _tagsToExplicitLoad;
			}
			set
			{
				// A non-empty list switches to filtering: only reserved tags and tags whose
				// path-qualified name, e.g. "Orders.Qty", is in the list are handled.
				if (value.Count > 0)
				{
					_findAllTags = false;
				}
				else
				{
					_findAllTags = true;
				}

				_tagsToExplicitLoad = value;
			}
		}

		public List<string> ImageTags
		{
			get { return _imageTags; }
			set { _imageTags = value; }
		}

		/// <summary>
		/// Tag texts equal to one of these entries are ignored entirely.
		/// </summary>
		private static readonly string[] _restrictedText = new string[]
															{
																"Type here"
															};

		public const string REPLACING_STRING = "_98DBDC26-C4FB-483F-96A1-D8EC813F55E5";
		public const string REPLACING_STRING_FOR_RESERVED_WORDS = "_6004719D-498E-4143-8E49-A0D5F61410BC";
		public const string FOREACH_TOKEN_START = "Foreach:";
		public const string FOREACH_TOKEN_END = "End";

		private List<Node> _reservedNodesNotChanged;
		/// <summary>
		/// Maps each region path to whether any field tag was seen in it or in a region nested
		/// inside it.
		/// </summary>
		private Dictionary<string, bool> _xpathContainerStatus;
		private Stack<RegionNode> _regionNodeStack;
		private string _completeCurrentXpath = string.Empty;
		private ReplaceWith _replaceWith;
		private List<string> _tagsToExplicitLoad;
		private List<string> _imageTags;
		private bool _findAllTags = true;

		public DocumentReplaceCustomTags(ReplaceWith replace)
		{
			BasicNodesFinded = new Hashtable();
			_regionNodeStack = new Stack<RegionNode>();
			_replaceWith = replace;
			_tagsToExplicitLoad = new List<string>();
			_imageTags = new List<string>();
			_xpathContainerStatus = new Dictionary<string, bool>();
			_completeCurrentXpath = string.Empty;
			_reservedNodesNotChanged = new List<Node>();
		}

		public ReplaceAction Replacing(ReplacingArgs args)
		{
			// Reserved Foreach/End tags always pass the filter, so region nesting stays balanced
			// even when the explicit list excludes every other tag.
			if (_findAllTags || IsReserverTag(args) || _tagsToExplicitLoad.Contains(GetCompleteTagName(args)))
			{
				if (!VerifyRestrictedText(GetTagName(args)))
				{
					string tagName = GetTagName(args);

					// A single tag name with a space stops the whole pass with
					// TagWithSpacesException.
					if (tagName.Contains(" "))
					{
						throw new TagWithSpacesException(tagName);
					}

					if (_replaceWith == ReplaceWith.MERGEFIELDS)
					{
						// The start test looks for "Foreach:" anywhere in the match, while the end
						// test needs the tag name to be exactly "End".
						if (args.Match.Value.Contains(FOREACH_TOKEN_START))
						{
							_regionNodeStack.Push(new RegionNode { MatchNode = args.MatchNode, TagName = tagName });
							AddToCompleteCurrentXpath(tagName, args);
						}
						else if (tagName.Equals(FOREACH_TOKEN_END))
						{
							if (_regionNodeStack.Count == 0)
								throw new EndTagWithoutStartTagException();

							RegionNode startRegion = _regionNodeStack.Pop();
							string startRegionTagName = startRegion.TagName.Substring(FOREACH_TOKEN_START.Length);

							// The lookup uses the innermost path before it is shortened, which is
							// the region now closing. Example: closing "Orders.Lines" after a
							// field was seen adds TableEnd:Lines to this run and TableStart:Lines
							// to the start run.
							if (_xpathContainerStatus[_completeCurrentXpath])
							{
								AddToFieldFound(args.MatchNode, CreateMergeFieldStringRegionEnd(startRegionTagName));
								AddToFieldFound(startRegion.MatchNode, CreateMergeFieldStringRegionStart(startRegionTagName));
							}
							else
							{
								// A region with no fields gets no region fields; both marker runs
								// are remembered so the reserved-word marker can later be stripped
								// from their text.
								AddReservedNodeNotChanged(args, startRegion);
							}


							RemoveFromCompleteCurrentXpath(startRegionTagName, args);
						}
						else
						{
							AddFindedNode(args, tagName);
						}
					}
					else if (_replaceWith.Equals(ReplaceWith.COLOR))
					{
						AddToFieldFound(args.MatchNode, CreateColoredFieldString(tagName));
					}
				}
			}

			// Skip leaves the matched text in place; the recorded runs are rewritten afterwards
			// from BasicNodesFinded.
			return ReplaceAction.Skip;
		}

		private void AddReservedNodeNotChanged(ReplacingArgs args, RegionNode startRegion)
		{
			if (!_reservedNodesNotChanged.Contains(args.MatchNode))
			{
				_reservedNodesNotChanged.Add(args.MatchNode);
			}

			if (!_reservedNodesNotChanged.Contains(startRegion.MatchNode))
			{
				_reservedNodesNotChanged.Add(startRegion.MatchNode);
			}
		}

		private bool IsReserverTag(ReplacingArgs args)
		{
			return args.Match.Value.Contains(FOREACH_TOKEN_START) || GetTagName(args).Equals(FOREACH_TOKEN_END);
		}

		private void AddFindedNode(ReplacingArgs args, string tagName)
		{
			// Image tags are looked up by path-qualified name, but the field uses the bare name,
			// e.g. "MERGEFIELD Image:Logo \* MERGEFORMAT".
			if (_imageTags.Contains(GetCompleteTagName(args)))
			{
				AddToFieldFound(args.MatchNode, CreateMergeFieldImage(tagName));
			}
			else
			{
				AddToFieldFound(args.MatchNode, CreateMergeFieldString(tagName));
			}

			// Marks the current path and every ancestor as holding a field. Example: for
			// "Orders.Lines" the loop runs once and also sets "Orders", so an outer region whose
			// only content is a nested region still gets region fields.
			if (_regionNodeStack.Count > 0)
			{
				_xpathContainerStatus[_completeCurrentXpath] = true;

				if (_completeCurrentXpath.Contains('.'))
				{
					string[] parts = _completeCurrentXpath.Split('.');
					string tempRootNode = string.Empty;
					for (int i = 0; i < parts.Length - 1; i++)
					{
						tempRootNode = tempRootNode + "." + parts[i];
						_xpathContainerStatus[tempRootNode.Substring(1)] = true;
					}
				}
			}

			args.Replacement += REPLACING_STRING;
		}

		private void RemoveFromCompleteCurrentXpath(string regionName, ReplacingArgs args)
		{
			// Cuts at the last occurrence of the closing region's name and drops a trailing dot:
			// "Orders.Lines" becomes "Orders." and then "Orders"; a lone root such as "Orders"
			// becomes empty.
			_completeCurrentXpath = _completeCurrentXpath.Substring(0, _completeCurrentXpath.LastIndexOf(regionName));

			if (!_completeCurrentXpath.Equals(string.Empty))
			{
				if (_completeCurrentXpath.ElementAt(_completeCurrentXpath.Count() - 1).Equals('.'))
				{
					_completeCurrentXpath = _completeCurrentXpath.Substring(0, _completeCurrentXpath.Count() - 1);
				}
			}

			args.Replacement = REPLACING_STRING_FOR_RESERVED_WORDS;
		}

		private void AddToCompleteCurrentXpath(string tagName, ReplacingArgs args)
		{
			string regionName = tagName.Substring(FOREACH_TOKEN_START.Length);

			// Count is 1 right after the first region is pushed, so the path restarts at the root;
			// deeper regions append with a dot.
			if (_regionNodeStack.Count == 1)
			{
				_completeCurrentXpath = regionName;
			}
			else
			{
				_completeCurrentXpath = string.Format("{0}.{1}", _completeCurrentXpath, regionName);
			}

			// An existing key keeps its status when a region with the same path opens again.
			if (!_xpathContainerStatus.ContainsKey(_completeCurrentXpath))
			{
				_xpathContainerStatus.Add(_completeCurrentXpath, false);
			}

			args.Replacement = REPLACING_STRING_FOR_RESERVED_WORDS;
		}

		private string GetTagName(ReplacingArgs args)
		{
			// Drops the first and last characters, assuming one-character delimiters: "[Name]"
			// gives "Name".
			return args.Match.Value.Substring(1, args.Match.Value.Length - 2);
		}

		private string GetCompleteTagName(ReplacingArgs args)
		{
			if (_regionNodeStack.Count == 0)
			{
				return GetTagName(args);
			}
			else
			{
				return string.Format("{0}.{1}", _completeCurrentXpath, GetTagName(args));
			}
		}

		private bool VerifyRestrictedText(string tagText)
		{
			return _restrictedText.Contains(tagText);
		}

		private void AddToFieldFound(Node matchNode, string replace)
		{
			if (!BasicNodesFinded.ContainsKey(matchNode))
			{
				BasicNodesFinded.Add(matchNode, replace);
			}
			else
			{
				// A second tag in the same run appends with "|"; the insertion code splits on it
				// and inserts the fields in recorded order.
				BasicNodesFinded[matchNode] += "|" + replace;
			}
		}

		private string CreateMergeFieldString(string tagName)
		{
			return string.Format("MERGEFIELD {0} \\* MERGEFORMAT", tagName);
		}

		private string CreateMergeFieldImage(string tagName)
		{
			return string.Format("MERGEFIELD Image:{0} \\* MERGEFORMAT", tagName);
		}

		private string CreateMergeFieldStringRegionStart(string tagName)
		{
			return string.Format("MERGEFIELD TableStart:{0} \\* MERGEFORMAT", tagName);
		}

		private string CreateMergeFieldStringRegionEnd(string tagName)
		{
			return string.Format("MERGEFIELD TableEnd:{0} \\* MERGEFORMAT", tagName);
		}

		/// <summary>
		/// COLOR mode records the bare tag name as the value.
		/// </summary>
		private string CreateColoredFieldString(string tagName)
		{
			return string.Format("{0}", tagName);
		}
	}
}
