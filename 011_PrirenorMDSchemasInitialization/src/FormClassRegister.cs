/*
 * Supplies the schema for form classes: each read of Definition returns a new ER.Schema whose name
 * is string.Empty, with null in place of a tag list, an empty index list and Version 0.
 */
using System.Collections.Generic;
using ER = Prirenor.Catalog.Tags.Entities;
using Prirenor.Catalog;

namespace Prirenor.MD.Schemas.Initialization
{
    /// <summary>
    /// Form class data
    /// </summary>
    internal class FormClassRegister : IRegister
    {
        #region Initialization

        /// <summary>
        /// Element type
        /// </summary>
        public Objects Type
        {
            get { return Objects.FormClass; }
        }

        /// <summary>
        /// Tag definition
        /// </summary>
        public ER.Schema Definition
        {
            get
            {
                List<ER.IndexDefinition> indexDefinitions = new List<ER.IndexDefinition>
                {
                };


                // The tag argument is null rather than an empty list, and the name is not taken
                // from a Definitions constant.
                return new ER.Schema(string.Empty,null, indexDefinitions,Version, new ER.I18NDefinition());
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
