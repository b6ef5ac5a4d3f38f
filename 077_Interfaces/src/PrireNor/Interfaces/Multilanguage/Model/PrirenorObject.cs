/*
 * Describes one localizable metadata table: its id, display names, physical table name, Guid and
 * primary key column names, category, and the fields that carry translations.
 */
using System.Collections.Generic;

namespace Prirenor.Interfaces.Multilanguage.Model
{
    public class PrirenorObject
    {

        public int IdPrirenorTable { get; set; }      
        public string DisplayNameTable { get; set; }
        public string DisplayNameLocalized { get; set; }
        /// <summary>
        ///     The table name
        /// </summary>
        public string TableName { get; set; }
        public string GuidColumnName { get; set; }
        public string PkColumnName { get; set; }
        public string Category { get; set; }

        public List<LocalizableField> LocalizableFields { get; set; }
           
    }
}
