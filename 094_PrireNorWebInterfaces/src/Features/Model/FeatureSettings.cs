/*
 * Maps feature names to Feature entries, and each entry holds its own name-to-value parameter
 * dictionary.
 */
using System.Collections.Generic;

namespace PrireNor.Web.Interfaces.Features.Model
{
    public class FeatureSettings
    {
        public Dictionary<string, Feature> Features { get; set; }
    }

    public class Feature
    {
        public Dictionary<string, string> Parameters { get; set; }
    }
}
