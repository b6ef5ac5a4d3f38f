/*
 * Describes one side of a bidirectional relation: the fact name, and the xpath that ValueTOFactory
 * has already joined with the request's xpath context.
 */
using System;

namespace PrireNor.Render.JQuery.Model.Data
{
    [Serializable]
    internal class RelationMetadataTO
    {
        private string _xpath;

        private string _factName;

        public string Xpath
        {
            get { return _xpath; }
            set { _xpath = value; }
        }

        public string FactName
        {
            get { return _factName; }
            set { _factName = value; }
        }
    }
}
