/*
 * Pairs a table name with field values held in nested dictionaries, keyed first by int and then by
 * string.
 */
using System.Collections.Generic;

namespace Prirenor.Interfaces.Multilanguage.Model
{
    public class PrirenorObjectMetadataLocalization
    {

        public string PrirenorTableName { get; set; }
        public Dictionary<int,Dictionary<string, string>> FieldsValues { get; set; }
       

    }
}
