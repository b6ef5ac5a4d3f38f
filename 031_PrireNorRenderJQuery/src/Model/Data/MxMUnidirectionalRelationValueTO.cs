/*
 * Holds a unidirectional many-to-many relation from the client: the combined xpath of the relation
 * and the related entity ids in posted order. ValueTOFactory fills both from the "id" of each
 * posted element.
 */
using System;

namespace PrireNor.Render.JQuery.Model.Data
{
    [Serializable]
    internal class MxMUnidirectionalRelationValueTO : IValueTO
    {
        /// <summary>Data-type prefix of a posted collection (see IValueTO)</summary>
        public string DataType { get; set; }

        public System.Collections.Generic.List<int> Value
        {
            get { return _value; }
            set { _value = value; }
        }

        private System.Collections.Generic.List<int> _value = new System.Collections.Generic.List<int>();

        private string _xpath;

        public string Xpath
        {
            get { return _xpath; }
            set { _xpath = value; }
        }
    }
}
