/*
 * Rewrites a catalog XPath expression into a format string in which each referenced metadata
 * object becomes a numbered placeholder, and records those references. eval parses the text with
 * the ANTLR-based lexer and parser, then ReplaceNode walks the tree. Path nodes go through
 * ProcessComplexXPath, which resolves each name in an XPathReferenceContext and moves that context
 * along relations with GetNextContext. ProcessName and the rule branch call AddReference, which
 * appends to detectedreferences and sets the shared result field to that entry's placeholder.
 * Finally eval optionally saves the references and replaces each placeholder with its reference's
 * pointer Guid.
 */
using System;
using System.Collections.Generic;
using Antlr.Runtime;
using Prirenor.BusinessEntities.Catalog;
using Prirenor.BusinessEntities.Scopes;
using PrireNor.PAL.XPath.Parser;
using PrireNor.EntityManager;
using Prirenor.Catalog.XPath.Resources;
using Prirenor.Expression;
using Antlr.Runtime.Tree;
using Prirenor.Injection;
using Prirenor.Metadata.BusinessRules;
using Prirenor.Metadata.Interfaces;

namespace Prirenor.Catalog.XPath.Parsing.XPath
{
	public class XPathExpressionEvaluator : AbstractXPathExpression
	{
		/// <summary>
		/// Node type codes compared with CommonTree.Type; they have to match the types
		/// PrirenorXPathEvalParser assigns to its nodes.
		/// </summary>
		private const int RuleXPathType = 29;
		private const int RootPathType = 31;
		private const int AbsolutePathType = 32;
		private const int PathType = 33;
		private const int BraceType = 35;
		private const int LiteralType = 36;
		private const int ParenthesisType = 37;
		private const int FilterType = 38;
		private const int FunctionType = 39;

		/// <summary>
		/// Simbol table for context application
		/// </summary>
		XPathReferenceContext xpathContext;
		Guid refererguid;
		/// <summary>
		/// Order matters: the position of each reference is the placeholder index written into the
		/// rewritten text.
		/// </summary>
		public List<CatalogReference> DetectedReferences
		{
			get
			{
				return detectedreferences;
			}
			set
			{
				detectedreferences = value;
			}
		}

		string xpathtext = string.Empty;
		/// <summary>
		/// Placeholder set by the most recent AddReference, which ProcessName returns as the
		/// rewritten form of a resolved name.
		/// </summary>
		string result = string.Empty;
		string tagname = string.Empty;
		/// <summary>
		/// Operator spellings, all in lower case, compared with the lowered node text in
		/// ReplaceNode to recognize binary nodes.
		/// </summary>
		List<string> binarynodetype = new List<string>();
		List<CatalogReference> detectedreferences = new List<CatalogReference>();
		/// <summary>
		/// When true, each eval saves the references it found; when false, entries are obtained
		/// through CatalogManager against the shared list passed in.
		/// </summary>
		bool _flushReference;
		List<CatalogReference> _allDetectedReferences = null;

		/// <summary>
		/// Defaults to saving references, with no shared reference list.
		/// </summary>
		public XPathExpressionEvaluator(Guid refererObject, object context, string xpathText, string tagName) : this(refererObject, context, xpathText, tagName, true, null)
		{
		}

		public XPathExpressionEvaluator(Guid refererObject, object context, string xpathText, string tagName, bool flushReference, List<CatalogReference> allDetectedReferences)
		{
			// The context must be an XPathReferenceContext, otherwise the cast throws
			// InvalidCastException.
			xpathContext = (XPathReferenceContext)context;
			refererguid = refererObject;
			xpathtext = xpathText;
			binarynodetype.Add("or");
			binarynodetype.Add("and");
			binarynodetype.Add("=");
			binarynodetype.Add("==");
			binarynodetype.Add("!=");
			binarynodetype.Add("<>");
			binarynodetype.Add(">");
			binarynodetype.Add("<");
			binarynodetype.Add(">=");
			binarynodetype.Add("<=");
			binarynodetype.Add("&&");
			binarynodetype.Add("||");
			binarynodetype.Add("like");
			tagname = tagName;
			_flushReference = flushReference;
			_allDetectedReferences = allDetectedReferences;
		}

		/// <summary>
		/// Process inner elements for the XPath expression
		/// </summary>
		/// <param name="currrentContext"></param>
		/// <param name="xpathFilter"></param>
		/// <returns></returns>
		private string ProcessXPathFilter(XPathReferenceContext currrentContext, CommonTree xpathFilter)
		{
			//replace references from XPath subtree
			return ReplaceSubtree(xpathFilter, currrentContext, detectedreferences);
		}
		/// <summary>
		/// Returns the name unchanged for "id" and the surrogate key, both compared
		/// case-insensitively. Any other name must be an attribute or fact of the context entity,
		/// or an item of the context scope definition, and is replaced by the placeholder
		/// AddReference just set. A name found nowhere throws XPathExpressionException carrying
		/// that name.
		/// </summary>
		private string ProcessName(XPathReferenceContext currentContext, string name)
		{
			if (string.Compare(name, "id", true) == 0)
				return name;
			// Stays true unless an attribute or fact of the entity matches, so scope items are
			// looked up otherwise.
			bool exceptionOnName = true;
			//search for attribute or fact.

			if (currentContext.IdContextEntity > 0)
			{
				CEntityMD entity = CEntityManagerMD.GetEntityMD(currentContext.IdContextEntity);
				if (string.Compare(name, entity.SurrogateKey, true) == 0)
				{
					return name;
				}

				try
				{
					// Cleared only when the name is an attribute or a fact of the entity.
					CAttributeMD attribute = CEMUtil.GetAttributeByKey(entity, name);
					if (attribute != null)
					{
						Guid referencedAttribute = DataServices.DataContext.Entities.GetAttribute(attribute.Id).Guid;
						AddReference(referencedAttribute);
						exceptionOnName = false;
					}
					else if ((entity.Facts).ContainsKey(name))
					{
						CFactMD fact = (entity.Facts)[name];
						Guid referencedFact = DataServices.DataContext.Entities.GetFact(fact.Id).GuidFact;
						AddReference(referencedFact);
						exceptionOnName = false;
					}
				}
				catch (Exception ex)
				{
					// Lookup failures are rethrown with the entity's display name and id put
					// before the original message.
					throw new Exception(string.Format("Error for entity {0} with ID: {1}.{2}{3}", entity.DisplayName, currentContext.IdContextEntity, Environment.NewLine, ex.Message), ex);

				}
			}

			if (exceptionOnName)
			{
				if (currentContext.IdScopeDef > 0)
				{
					//check in scope definition
					ScopeItemDefinition scopeItemDefinition = DataServices.DataContext.Scopes.GetScopeItemDefinition(currentContext.IdScopeDef, name);
					if (scopeItemDefinition != null)
					{
						AddReference(scopeItemDefinition.Guid);
						return result;
					}
					throw new XPathExpressionException(string.Format(TxtRsrc.XpathExpressionEvaluator_AttributeNotFound, name), name);
				}
				throw new XPathExpressionException(string.Format(TxtRsrc.XpathExpressionEvaluator_AttributeNotFound, name), name);
			}

			return result;
		}

		/// <summary>
		/// In flush mode a new CatalogReference is appended; otherwise the entry comes from
		/// CatalogManager.AddReferenceToReferenceList over the shared list, and it is appended in
		/// both cases.
		/// </summary>
		private void AddReference(Guid referencedObjectGuid)
		{
			//Perform operations like count and classCount only over new references
			if (_flushReference)
			{
				detectedreferences.Add(new CatalogReference(refererguid, referencedObjectGuid));
			}
			else
			{
				detectedreferences.Add(CatalogManager.AddReferenceToReferenceList(_allDetectedReferences, refererguid, referencedObjectGuid));
			}
			// For the third reference, Count is 3 and result becomes "{2}", which string.Format in
			// eval later replaces.
			result = "{" + (detectedreferences.Count - 1).ToString() + "}";
		}
		/// <summary>
		/// Child 0 holds the name. An optional child 1 is a filter, processed in the context
		/// reached through that name, and its text follows the name's placeholder directly.
		/// </summary>
		private string ProcessXPathItem(CommonTree xpathItem, XPathReferenceContext currentContext)
		{
			string retval = string.Empty;

			if (xpathItem.Children.Count > 1)
			{
				//(filtro)
				retval = ProcessName(currentContext, xpathItem.Children[0].Text) + ProcessXPathFilter(GetNextContext(currentContext, xpathItem.Children[0].Text), (CommonTree)xpathItem.Children[1]);
			}
			else
			{
				//simple identifier
				retval = ProcessName(currentContext, xpathItem.Children[0].Text);
			}

			return retval;
		}

		/// <summary>
		/// Builds a new context rather than changing the current one. "id" keeps the same entity.
		/// In an entity context, a matching attribute moves to its related entity and a matching
		/// fact to its right entity, while an unmatched name leaves the entity as it is. In a scope
		/// context, the scope definition is dropped and the entity comes from the scope item.
		/// </summary>
		private static XPathReferenceContext GetNextContext(XPathReferenceContext currentContext, string name)
		{
			XPathReferenceContext newContext = new XPathReferenceContext(currentContext.IdGlobalContext, currentContext.IdScopeDef, currentContext.IdContextEntity);

			if (string.Compare(name, "id", true) == 0)
				return newContext;

			if (currentContext.IdContextEntity > 0)
			{
				CEntity entity = PrireNor.EntityManager.CEntityManager.GetEntity(currentContext.IdContextEntity);
				if ((entity.Attributes).ContainsKey(name))
				{
					newContext.IdContextEntity = (entity.Attributes)[name].IdRelatedEntity;
				}
				else if ((entity.AttributesAssociatedUser).ContainsKey(name))
				{
					newContext.IdContextEntity = (entity.AttributesAssociatedUser)[name].IdRelatedEntity;
				}
				else if ((entity.Facts).ContainsKey(name))
				{
					newContext.IdContextEntity = (entity.Facts)[name].IdRightEntity;
				}
			}
			else if (currentContext.IdScopeDef > 0)
			{
				newContext.IdScopeDef = -1;
				//set the entity to context based on the id of scope definition
				int? idEntity = GetEntityFromScopeAttribute(currentContext.IdScopeDef, name);
				// A null or non-positive entity id from the scope item makes the method return
				// null.
				if (idEntity > 0)
				{
					newContext.IdContextEntity = idEntity.Value;
				}
				else
				{
					return null;
				}
			}
			return newContext;
		}

		/// <summary>
		/// Get the target entity id from a ScopeDefinition
		/// </summary>
		/// <param name="idScopeDefinition">ScopeDefinition's id</param>
		/// <returns>Target entity id</returns>
		private static int? GetEntityFromScopeAttribute(int idScopeDefinition, string name)
		{
			ScopeItemDefinition itemDefinition = DataServices.DataContext.Scopes.GetScopeItemDefinition(idScopeDefinition, name);
			return itemDefinition.IdEntity;
		}

		/// <summary>
		/// Process XPAth simple(parent.child.attribute.attribute)
		/// </summary>
		/// <param name="syntaxTree">Syntax tree built for XPath sentence</param>
		private string ProcessComplexXPath(CommonTree syntaxTree)
		{
			// Items are joined with dots, and each is resolved before the context advances: in
			// a.b, a is resolved in the starting context and b in the context a leads to, giving
			// for instance "{0}.{1}".
			string retval = string.Empty;
			XPathReferenceContext currentContext = xpathContext;
			for (int i = 0; i < syntaxTree.Children.Count; i++)
			{
				CommonTree item = (CommonTree)syntaxTree.Children[i];
				//if last character not dot , concatenate .
				if (!string.IsNullOrEmpty(retval) && !retval.EndsWith("."))
				{
					retval += ".";
				}
				retval += ProcessXPathItem(item, currentContext);
				currentContext = GetNextContext(currentContext, item.Children[0].Text);

			}
			return retval;
		}
		/// <summmary>
		/// Process XPAth simple(parent.child.attribute.attribute) with given context
		/// </summmary>
		/// <param name="syntaxTree">Syntax tree built for XPath sentence</param>
		/// <param name="currentContext"></param>
		/// <returns></returns>
		private string ProcessComplexXPath(CommonTree syntaxTree, XPathReferenceContext currentContext, bool isAbsolute)
		{
			if (isAbsolute)
			{
				// Absolute paths restart at the global context id, used here as the entity id.
				currentContext = new XPathReferenceContext(currentContext.IdGlobalContext, currentContext.IdScopeDef, currentContext.IdGlobalContext);
			}
			string retval = string.Empty;
			for (int i = 0; i < syntaxTree.Children.Count; i++)
			{
				CommonTree item = (CommonTree)syntaxTree.Children[i];
				//if last character not dot , concatenate .
				if (!string.IsNullOrEmpty(retval) && !retval.EndsWith("."))
				{
					retval += ".";
				}
				retval += ProcessXPathItem(item, currentContext);
				currentContext = GetNextContext(currentContext, item.Children[0].Text);
			}
			return retval;
		}
		/// <summary> ///Replace all relations on subtree.
		/// </summary>
		/// <param name="parentNode">The parent node.</param>
		/// <param name="currentContext"></param>
		/// <returns></returns>
		private string ReplaceNode(CommonTree parentNode, XPathReferenceContext currentContext, ref List<CatalogReference> replaces)
		{
			string retval = string.Empty;

			// Branch order matters: path, absolute path and rule nodes come first, then binary
			// operators by their text, then leaves, then grouping, filter and function nodes, and
			// only then a plain concatenation of children.
			if (parentNode.Type == PathType)
			{
				retval = ProcessComplexXPath(parentNode, currentContext, false);
			}
			else if (parentNode.Type == AbsolutePathType)
			{
				// Absolute path was detected
				retval = "<" + ProcessComplexXPath(parentNode, currentContext, true) + ">";
			}
			else if (parentNode.Type == RuleXPathType)
			{
				// The first child names a business rule. It is written as <RULE90:name> when the
				// rule has no parent and as <RULE:name> otherwise, and its id is recorded as a
				// reference.
				string ruleName = ((CommonTree)parentNode.Children[0]).Text;
				IMetadataManager metadataManager = Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service;

				var rule =  metadataManager.GetRuleByName(ruleName);
				if (rule == null)
				{
					throw new Exception(string.Format("filter rule '{0}' does not exist in the database", ruleName));
				}
				retval = string.Format(rule.ParentId == null ? "<RULE90:{0}>" : "<RULE:{0}>", rule.DisplayName);
				AddReference(rule.Id.Value);
			}
			else if (binarynodetype.Contains(parentNode.Text.ToLower()))
			{
				// Keeps the operator's own spelling and puts one space on each side, so a = b
				// becomes left + " = " + right.
				retval = ReplaceNode((CommonTree)parentNode.Children[0], currentContext, ref replaces) + " " + parentNode.Text + " " + ReplaceNode((CommonTree)parentNode.Children[1], currentContext, ref replaces);
			}
			else if (parentNode.Children == null || parentNode.Children.Count == 0)
			{
				//this node does not have children.. 
				if (parentNode.Type == LiteralType)
				{
					// Literal leaves are dropped from the output; other leaves keep their text.
					retval = string.Empty;
				}
				else
				{
					retval = parentNode.Text;
				}
			}
			else if (parentNode.Type == ParenthesisType)
			{
				retval = "(" + ReplaceNode((CommonTree)parentNode.Children[0], currentContext, ref replaces) + ")";
			}
			else if (parentNode.Type == BraceType)
			{
				retval = "[" + ReplaceNode((CommonTree)parentNode.Children[0], currentContext, ref replaces) + "]";
			}
			else if (parentNode.Type == FilterType)
			{	//Property filter {@taskswithclassperpropertyeascalate}
				// Only the second child's text is kept, prefixed with @.
				retval = "@" + parentNode.Children[1].Text;
			}
			else if (parentNode.Type == FunctionType)
			{
				// Only the function name is written, followed by empty parentheses; its arguments
				// are left out.
				retval = (((CommonTree)parentNode).Children[0]).Text + "()";
			}
			else if (parentNode.Children != null && parentNode.Children.Count > 0)
			{
				//It's a node with children 			
				foreach (ITree item in parentNode.Children)
				{
					CommonTree currItem = (CommonTree)item;
					retval += ReplaceNode(currItem, currentContext, ref replaces);
				}
			}
			return retval;
		}
		/// <summary>
		/// Replace references for a XPath subtree
		/// </summary>
		/// <param name="syntaxTree">Syntax tree for a XPath clause.</param>
		/// <param name="currentContext">XPath context.</param>
		/// <param name="replaces">List of referencies</param>
		private string ReplaceSubtree(CommonTree syntaxTree, XPathReferenceContext currentContext, List<CatalogReference> replaces)
		{
			return ReplaceNode(syntaxTree, currentContext, ref replaces);
		}


		/// <summary>
		/// Process XPAth filter (subquery)
		/// </summary>
		/// <param name="syntaxTree">Syntax tree built for XPath sentence</param>
		private string ProcessFilterXPath(CommonTree syntaxTree)
		{
			return ReplaceNode(syntaxTree, xpathContext, ref detectedreferences);
		}

		/// <summary>
		/// Process XPath expression
		/// </summary>
		/// <param name="syntaxTree">Syntax tree built for XPath</param>
		private string ProcessXPathTree(CommonTree syntaxTree)
		{
			// Only a root path or a brace filter is rewritten; any other top node yields an empty
			// string.
			string retval = string.Empty;

			if (syntaxTree.Type == RootPathType)
			{
				retval = ProcessComplexXPath(syntaxTree);
			}
			else if (syntaxTree.Type == BraceType)
			{
				retval = ProcessFilterXPath(syntaxTree);
			}
			return retval;
		}
		public override object eval()
		{
			//initialize lexer  
			PrirenorXPathEvalLexer lex = new PrirenorXPathEvalLexer(new ANTLRStringStream(this.xpathtext));
			//Create token stream attached lexer                    
			CommonTokenStream tokenStream = new CommonTokenStream();
			tokenStream.TokenSource = lex;

			//Create a parser to handle the expression                    
			PrirenorXPathEvalParser parser = new PrirenorXPathEvalParser(tokenStream);

			CommonTree tree;
			try
			{
				//Create the tree to evaluate
				tree = (CommonTree)parser.main().Tree;
			}
			catch (Exception e)
			{

				// A parse failure is rethrown with the parser's syntax error count put before the
				// message.
				throw new Exception(parser.NumberOfSyntaxErrors + " errors founds. Check this: " + e.Message);
			}

			// Only the first child of the parse tree is processed.
			string result = ProcessXPathTree((CommonTree)tree.Children[0]);

			if (_flushReference)
			{
				FlushDetectedReferences();
			}

			// Placeholder n becomes the pointer Guid of reference n in "N" format, wrapped as
			// <tag<[guid]>> when a tag name is set.
			List<string> tempCatalogs = new List<string>();
			foreach (var item in detectedreferences)
			{
				string val = string.Empty;
				if (!string.IsNullOrEmpty(tagname))
					val += "<" + tagname + "<[";
				val += item.ReferencePointerGuid.ToString("N");
				if (!string.IsNullOrEmpty(tagname))
					val += "]>>";
				tempCatalogs.Add(val);
			}

			// This local result hides the field of the same name, which holds only the last
			// placeholder.
			return string.Format(result, tempCatalogs.ToArray());
		}

		private void FlushDetectedReferences()
		{
			CatalogManager.AddReferences(detectedreferences);
		}
	}
}
