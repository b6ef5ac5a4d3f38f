using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.References
{
    public static class JTokenExtensions
    {
        /// <summary>
        /// Searches for the json tags with the desired name
        /// </summary>
        /// <param name="containerToken">Json tree</param>
        /// <param name="name">Name of the tags to search for</param>
        /// <returns>A list of the found tokens</returns>
        public static List<JToken> FindTokens(this JToken containerToken, string name)
        {
            List<JToken> matches = new List<JToken>();
            FindTokens(containerToken, name, matches);
            return matches;
        }

        /// <summary>
        /// Strategy for searching though a tree looking for a tag with a certain name.
        /// </summary>
        /// <param name="containerToken">The JSON tree</param>
        /// <param name="name">Name of the tags searched for</param>
        /// <param name="matches">A reference to a list of found matches where the matches will be added</param>
        private static void FindTokens(JToken containerToken, string name, List<JToken> matches)
        {
            if (containerToken.Type == JTokenType.Object)
            {
                foreach (JProperty child in containerToken.Children<JProperty>())
                {
                    if (child.Name == name)
                    {
                        // The search continues inside a match, so nested properties with the same
                        // name are also returned.
                        matches.Add(child.Value);
                    }
                    FindTokens(child.Value, name, matches);
                }
            }
            else if (containerToken.Type == JTokenType.Array)
            {
                foreach (JToken child in containerToken.Children())
                {
                    FindTokens(child, name, matches);
                }
            }
        }
    }
}
