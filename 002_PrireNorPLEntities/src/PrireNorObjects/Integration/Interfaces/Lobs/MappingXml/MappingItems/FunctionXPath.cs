/*
 * Holds one XPath expression string as a mapping item. The constructor stores it and Value reads
 * or replaces it, with no parsing or checking of the text.
 */
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.Validations.Advise;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.MappingXml.MappingItems
{
    #region FunctionXPath
    /// <summary>
    /// Item to comunicate with XPath
    /// </summary>
    internal class FunctionXPath : IMappingItem
    {
        #region Constructors

        public FunctionXPath(string xpath)
        {
            _xpath = xpath;
        }
        #endregion

        #region Atributes

        /// <summary>
        /// Null is kept as given.
        /// </summary>
        private string _xpath;
        #endregion

        #region Properties

        public string Value
        {
            get { return _xpath; }
            set { _xpath = value; }
        }
        #endregion
    }
    #endregion
}
