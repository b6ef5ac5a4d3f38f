using System.Linq;
using System;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.Metadata;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Model.Controls
{
    [Serializable]
    public class SearchFormResultColumn
    {
        /// <summary>
        /// Define Column Order
        /// It is used to fix the columns order due to metadata have this list into a hashtable
        /// </summary>
        private int _renderOrder;
        /// <summary>
        /// Get column Order
        /// </summary>
        public int RenderOrder
        {
            get { return _renderOrder; }
            set { _renderOrder = value; }
        }


        private PrireNor.Defs.Metadata.SearchFormResultDefinition _definition;
        public PrireNor.Defs.Metadata.SearchFormResultDefinition Definition
        {
            get { return _definition; }
            set { _definition = value; }
        }
        private string _xpath;

        public string XPath
        {
            get { return _xpath; }
            set { _xpath = value; }
        }
        private int _dataType;

        public int DataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }
        private string _caption;

        /// <summary>
        /// Falls back to the part of XPath before the first dot when the resource lookup gives an
        /// empty string, e.g. "Customer.Name" becomes "Customer". XPath must not be null in that
        /// case.
        /// </summary>
        public string Caption
        {
            get
            {
                string value = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResourceOrEmpty(_caption);

                if (value.Length == 0)
                    value = (this.XPath.Contains(".")) ? this.XPath.Substring(0, this.XPath.IndexOf(".")) : this.XPath;

                return value;
            }
            set { _caption = value; }
        }

        /// <summary>
        /// Construct a SearchFormResultColumn from a SearchFormResultDefinition
        /// </summary>
        /// <param name="definition"></param>
        public SearchFormResultColumn(SearchFormResultDefinition definition)
        {
            // The definition must be set before processDefinition runs, because that method reads
            // from it.
            _definition = definition;
            processDefinition();
        }

        /// <summary>
        /// Fill a Result column from a Result formd definition
        /// </summary>
        private void processDefinition()
        {
            XPath = _definition.XPath;
            Caption = _definition.Caption;
            DataType = _definition.DataType;
        }
    }
}
