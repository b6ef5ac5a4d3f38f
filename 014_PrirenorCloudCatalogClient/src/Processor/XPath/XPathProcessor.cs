/*
 * Rewrites a catalog object's JSON content by finding embedded baxpath and bafilter blocks and
 * replacing each with a freshly serialized block that holds the evaluated expression and the
 * objects it referenced. Process skips deleted objects and types without xpaths, then runs two
 * regex passes: one for blocks whose expression key comes before the context key, then one over
 * that output for the reverse key order. Each match goes to ReplaceBAXPaths or ReplaceBAFilters,
 * which parse the context id as a GUID and evaluate with the shared XPathParser and context
 * validator. Any failure is rethrown as a catalog exception carrying the expression and context.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Exceptions.Client;
using Prirenor.Cloud.Catalog.Common.ObjectDefinition;
using Prirenor.Cloud.Catalog.Common.XPath;
using Prirenor.Cloud.Catalog.Client.Cache;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Literals;
using ServiceStack.Text;

namespace Prirenor.Cloud.Catalog.Client.Processor.XPath
{
  /// <summary>
  /// XPath processor
  /// </summary>
  internal class XPathProcessor : IXPathProcessor
  {
    private readonly ObjectDefinitionManager _objectDefinitionManager;

    private readonly IContextValidator _contextValidator;

    private readonly XPathParser _parser;

    private Regex _baxpathRegex;
    private Regex _baxpathRegexReversed;
    /// <summary>
    /// Groups: 1 is baxpath or bafilter, 2 the xpath or filter key, 3 the expression body (any
    /// character but backslash or quote, an escaped quote, or a lone backslash), 4 contextentity or
    /// scopedefinition, 5 the context id made of word characters and hyphens.
    /// </summary>
    private string _baxpathRegexExpresion = @"{[\r\s\t]*""(baxpath|bafilter)""\s*:\s*{[\r\s\t]*""(xpath|filter)""\s*:\s*""((?:[^\\""]|\\""|\\)*)""\s*,[\r\s\t]*""(contextentity|scopedefinition)""\s*:\s*""([\w-]+)""[\r\s\t]*}[\r\s\t]*}";
    /// <summary>
    /// Same block with the two inner keys swapped, so the groups move: 2 is the context key, 3 the
    /// context id, 4 the expression key, 5 the expression body.
    /// </summary>
    private string _baxpathRegexExpresionReversed = @"{[\r\s\t]*""(baxpath|bafilter)""\s*:\s*{[\r\s\t]*""(contextentity|scopedefinition)""\s*:\s*""([\w-]+)""\s*,[\r\s\t]*""(xpath|filter)""\s*:\s*""((?:[^\\""]|\\""|\\)*)""[\r\s\t]*}[\r\s\t]*}";

    /// <summary>
    /// XPath constructor
    /// </summary>
    /// <param name="objectDefinitionManager">ObjectDefinition manager</param>
    /// <param name="cache">ICatalogClientCache</param>
    public XPathProcessor(ObjectDefinitionManager objectDefinitionManager, ICatalogClientCache cache)
    {
      _objectDefinitionManager = objectDefinitionManager;
      // The public constructor builds a cache-backed ContextValidator, while the internal one
      // below takes an injected validator.
      _contextValidator = new ContextValidator(cache);
      _parser = new XPathParser();
      // Both patterns are built once here and reused for every Process call on this instance.
      _baxpathRegex = new Regex(_baxpathRegexExpresion);
      _baxpathRegexReversed = new Regex(_baxpathRegexExpresionReversed);
    }

    /// <summary>
    /// Constructor made for test purpose
    /// </summary>
    /// <param name="objectDefinitionManager">ObjectDefinition manager</param>
    /// <param name="contextValidator">Context validator</param>
    internal XPathProcessor(ObjectDefinitionManager objectDefinitionManager, IContextValidator contextValidator)
    {
      _objectDefinitionManager = objectDefinitionManager;
      _contextValidator = contextValidator;
      _parser = new XPathParser();
      _baxpathRegex = new Regex(_baxpathRegexExpresion);
      _baxpathRegexReversed = new Regex(_baxpathRegexExpresionReversed);
    }

    /// <summary>
    /// Parser
    /// </summary>
    internal XPathParser Parser { get { return _parser; } }

    /// <summary>
    /// Process xpaths for the given root and CatalogObject
    /// </summary>
    /// <param name="root">Processed CatalogObject</param>
    /// <param name="catalogObject">CatalogObject to be processed</param>
    /// <param name="synchronizeContentAction">Synchronize content action</param>
    /// <param name="changesetObjects">Changesets synchronized during the evaluation</param>
    public void Process(Guid root, CatalogObject catalogObject, Action<Guid, int, Dictionary<Guid, CatalogObject>> synchronizeContentAction, List<CatalogObject> changesetObjects)
    {
      string objectDefinitionName = catalogObject.Type;

      // Only non deleted object which type is bounded to an objectdefinition that contains xpaths need to be processed
      if (catalogObject.Deleted || !_objectDefinitionManager.DoesTypeContainXPaths(objectDefinitionName))
      {
        return;
      }

      // Replace XPaths with references
      catalogObject.ContentWithReferences = ReplaceXPathsForReferences(root, catalogObject.Content, synchronizeContentAction, changesetObjects);
    }

    /// <summary>
    /// Replace XPaths with references
    /// </summary>
    /// <param name="root">Root CatalogObject</param>
    /// <param name="content">Content</param>
    /// <param name="synchronizeContentAction">Synchronize content action</param>
    /// <param name="changesetObjects">Changesets synchronized during the evaluation</param>
    /// <returns>Content with replaced XPaths for references</returns>
    private string ReplaceXPathsForReferences(Guid root, string content, Action<Guid, int, Dictionary<Guid, CatalogObject>> synchronizeContentAction, List<CatalogObject> changesetObjects)
    {
      // The right-order pass runs first and the reversed pass works on its output, so blocks in
      // either key order within one document are all replaced.
      string contentRightOrder = ReplaceXPathsForReferencesRightOrder(root, content, synchronizeContentAction, changesetObjects);
      string contentReplacedReversed = ReplaceXPathsForReferencesReversed(root, contentRightOrder, synchronizeContentAction, changesetObjects);

      return contentReplacedReversed;
    }

    private string ReplaceXPathsForReferencesRightOrder(Guid root, string content, Action<Guid, int, Dictionary<Guid, CatalogObject>> synchronizeContentAction, List<CatalogObject> changesetObjects)
    {
      return _baxpathRegex.Replace(content,
        new MatchEvaluator(delegate (Match match)
          {
            // Any value other than "baxpath" in group 1 can only be "bafilter", given the pattern,
            // and takes the filter branch.
            bool baxpath = match.Groups[1].Value == "baxpath";
            string context = match.Groups[5].Value;

            if (baxpath)
            {
              string xpath = match.Groups[3].Value;
              // Group 4 holds contextentity or scopedefinition, which decides the key the context
              // is written back under.
              string xpathType = match.Groups[4].Value;
              return ReplaceBAXPaths(root, synchronizeContentAction, changesetObjects, xpath, xpathType, context);
            }
            else
            {
              string filter = match.Groups[3].Value;
              // Group 4 is passed as filterType and is used directly as the output key for the
              // context.
              return ReplaceBAFilters(root, synchronizeContentAction, changesetObjects, filter, match.Groups[4].Value, context);
            }
          }));
    }

    private string ReplaceXPathsForReferencesReversed(Guid root, string content, Action<Guid, int, Dictionary<Guid, CatalogObject>> synchronizeContentAction, List<CatalogObject> changesetObjects)
    {
      return _baxpathRegexReversed.Replace(content,
        new MatchEvaluator(delegate (Match match)
          {
            bool baxpath = match.Groups[1].Value == "baxpath";
            // In the reversed pattern the context id sits in group 3 and the expression in group
            // 5.
            string context = match.Groups[3].Value;

            if (baxpath)
            {
              string xpath = match.Groups[5].Value;
              string xpathType = match.Groups[2].Value;
              return ReplaceBAXPaths(root, synchronizeContentAction, changesetObjects, xpath, xpathType, context);
            }
            else
            {
              string filter = match.Groups[5].Value;
              return ReplaceBAFilters(root, synchronizeContentAction, changesetObjects, filter, match.Groups[2].Value, context);
            }
          }));
    }

    private string ReplaceBAXPaths(Guid root, Action<Guid, int, Dictionary<Guid, CatalogObject>> synchronizeContentAction, List<CatalogObject> changesetObjects, string xpath, string xpathType, string context)
    {
      try
      {
        // Guid.Parse throws if the id is not a GUID, for example "abc-1" matches the pattern's
        // [\w-]+ but fails here, and the catch below wraps that error.
        var xpathContext = new XPathContext
        {
          Context = Guid.Parse(context)
        };

        // parameters collects ReferencedObjects while the expression is evaluated, and that
        // collection is serialized afterwards.
        var parameters = new XPathEvaluatorParameters
        {
          Root = root,
          ContextValidator = _contextValidator
        };

        // Unlike the filter path, the xpath is evaluated as captured, without turning \" back into
        // ".
        string evaluatedXPath = _parser.ParseAndEval(xpathContext, xpath, parameters, synchronizeContentAction, changesetObjects);
        dynamic baxPath = new System.Dynamic.ExpandoObject();
        baxPath.baxpath = new System.Dynamic.ExpandoObject();

        baxPath.baxpath.xpath = evaluatedXPath;

        // The pattern allows only these two values, so one of the cases always applies and the
        // context is written back under the same key it came in with.
        switch (xpathType)
        {
          case "contextentity":
            baxPath.baxpath.contextentity = context;
            break;

          case "scopedefinition":
            baxPath.baxpath.scopedefinition = context;
            break;
        }

        baxPath.baxpath.references = parameters.ReferencedObjects;

        // The serialized object replaces the whole matched block, from its outer opening brace to
        // its closing braces.
        return ServiceStack.Text.JsonSerializer.SerializeToString(baxPath);
      }
      catch (Exception exception)
      {
        // Every error, whether from the GUID, parsing or evaluation, is reported together with the
        // raw xpath and context id.
        throw new CatalogXPathNotResolvedException(xpath, context, exception);
      }
    }

    private string ReplaceBAFilters(
      Guid root, 
      Action<Guid, int, Dictionary<Guid, CatalogObject>> synchronizeContentAction, 
      List<CatalogObject> changesetObjects,
      string filter, 
      string filterType,
      string context)
    {
      try
      {
     
        var xpathContext = new XPathContext
        {
          Context = Guid.Parse(context)
        };

        var parameters = new XPathEvaluatorParameters
        {
          Root = root,
          ContextValidator = _contextValidator
        };

        // A new ExpressionParser is created for each match, so VariableLiterals holds only this
        // filter's variables.
        ExpressionParser parser = new ExpressionParser();
        // The captured text is still JSON-escaped, so name = \"x\" becomes name = "x" before
        // parsing.
        var nonquotedFilter = filter.Replace(@"\""", @"""");
        parser.ParseExpression(nonquotedFilter);

        foreach (VariableLiteral literal in parser.VariableLiterals.Values)
        {
          // Each variable literal's text is evaluated as an xpath against the same context and
          // parameters, so references from every variable collect in one list, and the result is
          // stored as that literal's Alias.
          literal.Alias = _parser.ParseAndEval(xpathContext, literal.ToString(), parameters, synchronizeContentAction, changesetObjects);
        }

        dynamic bafilter = new System.Dynamic.ExpandoObject();
        bafilter.bafilter = new System.Dynamic.ExpandoObject();
        // The expression is rebuilt only after every alias has been set, so it reflects the
        // evaluated values.
        bafilter.bafilter.filter = parser.GetExpression(true);
        ((IDictionary<string, object>)bafilter.bafilter)[filterType] = context;
        // References are added last, after the filter and context keys.
        bafilter.bafilter.references = parameters.ReferencedObjects;
        return ServiceStack.Text.JsonSerializer.SerializeToString(bafilter);
      }
      catch (Exception exception)
      {
        // Every error is reported together with the filter exactly as it was captured, before
        // unescaping, and the context id.
        throw new CatalogFilterNotResolvedException(filter, context, exception);
      }
    }
  }
}
