/*
 * Turns command-line arguments of the form --name value into a dictionary of options with
 * lower-cased names. If a config option is present, it then reads that file as JSON and merges in
 * the entries the command line did not already set. GetIndexRelationships first groups the
 * arguments by mapping each parameter's index to the indexes of the values after it.
 * ParseRelationships then checks those groups and flattens them. AddOptionsToDictionary does the
 * merging for both sources and never overwrites, so command-line values take precedence over the
 * file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json;

namespace PrireNor.Commons.Console
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class ParameterParser : IParameterParser
    {
        private const string SETTINGS_FILE_KEY = "config";
        private const string PARAMETER_PREFIX = "--";

        public Dictionary<string, object> Process(string[] args)
        {
            var optionsDictionary = new Dictionary<string, object>();
            var args_parameters = ParseParameters(args);
            this.AddOptionsToDictionary(args_parameters, optionsDictionary);

            object cfgFile;
            // The merge above lower-cased every key, so --config, --Config and --CONFIG all name
            // the settings file.
            if (optionsDictionary.TryGetValue(SETTINGS_FILE_KEY, out cfgFile))
            {
                try
                {
                    var parametersFromFile = this.ParseFromFile<Dictionary<string, object>>(Convert.ToString(cfgFile));
                    this.AddOptionsToDictionary(parametersFromFile, optionsDictionary);
                }
                catch (Exception e)
                {
                    // Any read or JSON error is rethrown with the original exception kept as the
                    // inner exception.
                    throw new Exception("Error Loading Config File. The inner error is: " + e.Message, e);
                }
            }
            return optionsDictionary;
        }

        public void AddOptionsToDictionary(Dictionary<string, object> source, Dictionary<string, object> target)
        {
            foreach (var parameter in source)
            {
                // The first source to supply a name wins, and keys that differ only in case
                // collapse to the first one seen.
                if (!target.ContainsKey(parameter.Key.ToLower()))
                    target.Add(parameter.Key.ToLower(), parameter.Value);
            }
        }

        private T ParseFromFile<T>(string filePath)
        {
            var serializedConfiguration = System.IO.File.ReadAllText(filePath);
            return JsonConvert.DeserializeObject<T>(serializedConfiguration);
        }

        private Dictionary<string, object> ParseParameters(string[] args)
        {
            var arguments = args.ToList();
            Dictionary<int, List<int>> parameterArgumentsIndexRelationships = this.GetIndexRelationships(arguments);
            Dictionary<string, object> parameters = this.ParseRelationships(arguments, parameterArgumentsIndexRelationships);
            return parameters;
        }

        private Dictionary<string, object> ParseRelationships(List<string> arguments, Dictionary<int, List<int>> relationships)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            foreach (KeyValuePair<int, List<int>> parameterIndexRelationship in relationships)
            {
                // Every occurrence of the prefix is removed, not just the leading one: --in
                // becomes in, and --a--b becomes ab.
                string currentParamterKey = arguments[parameterIndexRelationship.Key].Replace(PARAMETER_PREFIX, string.Empty);
                // help is the only parameter allowed without a value, and it is stored with an
                // empty string.
                if (currentParamterKey.ToLower() == "help")
                {
                    parameters.Add(currentParamterKey, string.Empty);
                    continue;
                }

                // Every other parameter needs exactly one value. Example: --in a b gives two value
                // indexes and throws, while --in "a b" arrives as a single argument and passes.
                if (parameterIndexRelationship.Value == null || !parameterIndexRelationship.Value.Any())
                    throw new Exception("Missing value for " + currentParamterKey);

                if (parameterIndexRelationship.Value.Count > 1)
                    throw new Exception("Multiple values for " + currentParamterKey + ". Remember if your value contains spaces, wrap it beetwen double quotes");

                // This check compares names case-sensitively, so --in and --IN both get through
                // here and only collapse into one key during the later merge.
                if (parameters.ContainsKey(currentParamterKey))
                    throw new Exception("Duplicated parameter for " + currentParamterKey);

                parameters.Add(currentParamterKey, arguments[parameterIndexRelationship.Value.First()]);
            }
            return parameters;
        }

        /// <summary>
        /// Example: for a, --in, f.txt, --help the result is 1 → [2] and 3 → []. The argument a is
        /// dropped because no parameter comes before it.
        /// </summary>
        private Dictionary<int, List<int>> GetIndexRelationships(List<string> arguments)
        {
            Dictionary<int, List<int>> pairs = new Dictionary<int, List<int>>();
            int currentForeignKey = -1;
            for (int i = 0; i < arguments.Count; i++)
            {
                string argumentValue = Convert.ToString(arguments[i]);
                // At least one character must follow the prefix, so a bare -- is treated as a
                // value rather than a parameter name.
                if (argumentValue.StartsWith(PARAMETER_PREFIX) && argumentValue.Length > 2)
                {
                    currentForeignKey = i;
                    pairs.Add(currentForeignKey, new List<int>());
                    continue;
                }

                List<int> list;
                // Before the first parameter, currentForeignKey is -1, which is never a key, so
                // leading values are ignored.
                if (pairs.TryGetValue(currentForeignKey, out list))
                {
                    list.Add(i);
                }
            }

            return pairs;
        }
    }
}
