/*
 * Contract for turning command-line arguments into a name-to-value dictionary and merging option
 * dictionaries.
 */
using System.Collections.Generic;

namespace PrireNor.Commons.Console
{
    public interface IParameterParser
    {
        Dictionary<string, object> Process(string[] args);

        void AddOptionsToDictionary(Dictionary<string, object> source, Dictionary<string, object> target);
    }
}
