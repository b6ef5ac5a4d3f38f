/*
 * Rewrites row id references inside parameter strings by using id mappings kept in the variable
 * container. TranslateFromContainer looks up a named input parameter and replaces each name[id=N]
 * reference with the mapped id, keeping the reference unchanged when no mapping exists.
 * ReplaceRowId works on an already built string, works out the name before each [id=...] and tries
 * it under each given prefix.
 */
using Prirenor.AutoTesting.Scenario.Model.Request;
using System.Text.RegularExpressions;
using Prirenor.Injection.Attributes;
using System.Collections.Generic;

namespace Prirenor.AutoTesting.Scenario.Runner.VarContainer
{
  [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
  internal class VarContainerTranslator : IVarContainerTranslator
  {
    public string TranslateFromContainer(string parameter, RequestModel request, IVarContainer varContainer)
    {
      var result = "";

      if (!request.ScenarioRequest.InputParams.ContainsKey(parameter))
      {
        // A parameter that is not an input gives an empty string, not null.
        return result;
      }

      result = request.ScenarioRequest.InputParams[parameter];
      result = TranslateMappings(result, varContainer);

      return result;
    }

    public string ReplaceRowId(string parameter, IVarContainer container, params string[] prefixes)
    {
      // The lazy group stops at the first closing bracket, so "A[id=3].B[id=5]" yields two
      // matches.
      var matches = Regex.Matches(parameter, @"\[id=(.*?)\]");

      foreach (Match match in matches)
      {
        var index = parameter.IndexOf(match.Value, System.StringComparison.Ordinal);
        // A bracket at position 0 has no name before it and is skipped.
        if (index > 0)
        {
          var idIndex = match.Value.IndexOf('=');
          var endIndex = match.Value.IndexOf(']');

          var rowId = match.Value.Substring(idIndex + 1, endIndex - 1 - idIndex);
          // Source is the text between the previous segment and this bracket. For
          // "Grid[id=3].Col[id=5]", the second match is at 14 and the previous ']' is at 9, so
          // initIndex is 11, which skips "]." and gives "Col".
          var prevIndex = parameter.LastIndexOf(']', index);
          var initIndex = 0;

          if (prevIndex > 0)
          {
            initIndex = prevIndex + 2;
          }

          var source = parameter.Substring(initIndex, index - initIndex);

          var sourcePrefixes = new List<string>(prefixes);
          // The unprefixed name is tried first, then each prefix as "prefix.name".
          sourcePrefixes.Insert(0,"");
          foreach (var prefix in sourcePrefixes)
          {
            var fullRef = (string.IsNullOrEmpty(prefix) ? "" : prefix + ".") + source;
            container.TryGet(fullRef, out Dictionary<string, string> mappings);
            if (mappings == null)
            {
              continue;
            }

            if (!mappings.ContainsKey(rowId))
            {
              continue;
            }

            var row = mappings[rowId];
            // Replace acts on every occurrence of "id=<old>]", including ones in other segments
            // that share the same id.
            parameter = parameter.Replace("id=" + rowId + "]", "id=" + row + "]");
          }
        }
      }
      return parameter;
    }

    private string TranslateMappings(string input, IVarContainer varContainer)
    {

      // The id must be digits, and the name may contain dots, so in "a.b[id=1]" the whole of "a.b"
      // is the key.
      const string patternWithBrackets = @"([a-zA-Z0-9\._]+)\[id=(\d+)\]";

      var result = Regex.Replace(input, patternWithBrackets, ev => OnMappingEvaluation(ev, varContainer));

      return result;
    }

    private string OnMappingEvaluation(Match ev, IVarContainer varContainer)
    {
      var startingMappingValue = ev.Groups[1].Value;
      var rowId = ev.Groups[2].Value;

      var isDependentProperty = false;
      var key = startingMappingValue;

      // A leading dot is only captured when the name follows a character outside the name set. It
      // is removed for the lookup and put back by PrepareResult, so ".Orders[id=2]" with Orders
      // mapping "2" to "17" becomes ".Orders[id=17]".
      if (key.StartsWith("."))
      {
        isDependentProperty = true;
        key = key.Substring(1);
      }

      var mappingFound = varContainer.TryGet(key, out Dictionary<string, string> mappings);

      if (!mappingFound)
      {
        // Without a mapping the reference is rebuilt unchanged, so Regex.Replace leaves that text
        // as it was.
        return PrepareResult(isDependentProperty, key, rowId);
      }

      var containsKey = mappings.ContainsKey(rowId);
      if (!containsKey)
      {
        return PrepareResult(isDependentProperty, key, rowId);
      }

      var currentMapping = mappings[rowId];

      var result = PrepareResult(isDependentProperty, key, currentMapping);

      return result;
    }

    private static string PrepareResult(bool startDot, string context, string id)
    {
      return (startDot ? "." : "") + context + "[id=" + id + "]";
    }
  }
}
