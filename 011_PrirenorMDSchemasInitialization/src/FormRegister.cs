/*
 * Supplies the tag schema for forms: each read of Definition returns a new ER.Schema named
 * string.Empty, holding three TagProperty entries, no index definitions and Version 0, and Type
 * reports Objects.Form.
 */
using System.Collections.Generic;
using ER = Prirenor.Catalog.Tags.Entities;
using Prirenor.Catalog;

namespace Prirenor.MD.Schemas.Initialization
{
    /// <summary>
    /// Form data
    /// </summary>
    internal class FormRegister : IRegister
    {
        #region Initialization

        /// <summary>
        /// Element type
        /// </summary>
        public Objects Type
        {
            get { return Objects.Form; }
        }

        /// <summary>
        /// Tag definition
        /// </summary>
        public ER.Schema Definition
        {
            get
            {
                // These tags take $-rooted dotted paths plus an IndexDataType, unlike the
                // slash-separated element paths used by the other registers. Version is typed
                // Numeric, and DisplayNameValue is a String read from
                // properties.displayName.i18n.default. SearchFormRegister repeats these first two
                // paths under its own GUIDs.
                List<ER.TagDefinition> tagDefinitions = new List<ER.TagDefinition>
                {
                    new ER.TagProperty(new System.Guid("34F4FB8C-B5B3-4E8E-9FCA-A8B5EF56F43E"), "Version", "$.version", ER.IndexDataType.Numeric),
                    new ER.TagProperty(new System.Guid("5D34C78D-50D7-41D2-919E-AAAF4428A9CD"), "DisplayNameValue", "$.properties.displayName.i18n.default", ER.IndexDataType.String),
                    new ER.TagProperty(new System.Guid("6B22B35F-1F56-412F-A729-546869A862AA"), "IsAdministrable", "$properties.isadministrable", ER.IndexDataType.String)
                };
                List<ER.IndexDefinition> indexDefinitions = new List<ER.IndexDefinition>
                {
                };


                return new ER.Schema(string.Empty, tagDefinitions, indexDefinitions,Version ,new ER.I18NDefinition());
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
