/*
 * Supplies the tag schema for search forms: each read of Definition returns a new ER.Schema named
 * string.Empty, holding two TagProperty entries, no index definitions and Version 0, and Type
 * reports Objects.SearchForm.
 */
using System.Collections.Generic;
using ER = Prirenor.Catalog.Tags.Entities;
using Prirenor.Catalog;

namespace Prirenor.MD.Schemas.Initialization
{
    /// <summary>
    /// Search form data
    /// </summary>
    internal class SearchFormRegister : IRegister
    {
        #region Initialization

        /// <summary>
        /// Element type
        /// </summary>
        public Objects Type
        {
            get { return Objects.SearchForm; }
        }

        /// <summary>
        /// Tag definition
        /// </summary>
        public ER.Schema Definition
        {
            get
            {
                // These are the same $.version and $.properties.displayName.i18n.default paths and
                // data types that FormRegister declares, but under different GUID literals, so the
                // two registers produce distinct tag identifiers for matching paths.
                List<ER.TagDefinition> tagDefinitions = new List<ER.TagDefinition>
                {
                    new ER.TagProperty(new System.Guid("4F4E127D-5DAC-4991-97D6-ECE63192220B"), "Version", "$.version", ER.IndexDataType.Numeric),
                    new ER.TagProperty(new System.Guid("8F31CC69-FE3F-44B8-9BE5-1BAF0493FBBE"), "DisplayNameValue", "$.properties.displayName.i18n.default", ER.IndexDataType.String)
                };
                List<ER.IndexDefinition> indexDefinitions = new List<ER.IndexDefinition>
                {
                };

                return new ER.Schema(string.Empty, tagDefinitions, indexDefinitions, Version,new ER.I18NDefinition());
            }
        }

        /// <summary>
        /// Schema version is 0
        /// </summary>
        public int Version
        {
            get { return 0; }
        }
        #endregion
    }
}
