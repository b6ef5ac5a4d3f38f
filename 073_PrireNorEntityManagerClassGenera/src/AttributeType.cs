using System;
using System.Collections;
using PrireNor.Cache;

namespace PrireNor.EntityManager.ClassGenerator
{
    /// <summary>
    /// Summary description for AttributeType.
    /// </summary>
    public class AttributeType
    {
        /// <summary>
        /// Keys are the platform's type codes as strings, so a lookup needs the string form, "6"
        /// rather than 6. Codes with no entry, such as "9" and "21", look up to null.
        /// </summary>
        private Hashtable attTypes;
        private static AttributeType instance;
        
        private AttributeType()
        {
            attTypes = new Hashtable();
            // Code "0" maps to an empty string instead of a type name.
            attTypes["0"] = ""; // RECORD_ID
            attTypes["1"] = "long?"; // LONG  TINYINT
            attTypes["2"] = "int?";// INT  TINYINT
            attTypes["3"] = "short?";// SHORT  TINYINT
            attTypes["4"] = "short?";// BYTE  TINYINT
            attTypes["5"] = "bool?";// BOOL  TINYINT
            attTypes["6"] = "decimal?"; // DOUBLE  DECIMAL(19,2) or NUMBER(19,2)
            attTypes["7"] = "double?";// FLOAT  DECIMAL(19,2) or NUMBER(19,2)
            attTypes["8"] = "decimal?";// DECIMAL  DECIMAL(19,2) or NUMBER(19,2)
            attTypes["10"] = "decimal?"; // DOUBLE_COMPLEX  XML
            attTypes["11"] = "double?"; // FLOAT_COMPLEX  XML
            attTypes["12"] = "DateTime?";// DATE  DATETIME,Date
            attTypes["13"] = "DateTime?";// DATETIME  DATETIME,Date
            attTypes["14"] = "char?";// CHAR  CHAR(1) or VARCHAR(1) 
            attTypes["15"] = "string"; // STRING 
            // Code "16" maps to "string?". A nullable annotation on a reference type needs C# 8 or
            // later to compile.
            attTypes["16"] = "string?"; // PICKLIST 
            attTypes["17"] = "object"; // IMAGE_PICKLIST 
            attTypes["18"] = "object"; // MEMO 
            attTypes["19"] = "object"; // PICTURE 
            attTypes["20"] = "string"; // TIME
            attTypes["22"] = "string"; // MULTIDOCUMENT
            attTypes["23"] = "string"; // MULTI_PICKLIST   Se cambio el tipo a String por causas de Entity Manager
            // OracleNumber is not brought in by any using directive the generator writes, so a
            // file that uses it needs that namespace from somewhere else.
            attTypes["29"] = "OracleNumber"; // ORACLE_NUMBER
        }
        public static AttributeType getInstance()
        {
            // The check and the create are not synchronized. Two threads arriving at the same time
            // may each build a table, which is harmless because the contents are the same.
            if( instance == null )
                instance = new AttributeType();
            return instance;
        }
        
        /// <summary>
        /// Obtener el tipo de C# a usar según el tipo del BPM.
        /// </summary>
        /// <param name="typeId">String con el tipo de BPM</param>
        /// <returns>String con el tipo de C#.</returns>
        public string getCodeType( string typeId)
        {
            // A Hashtable indexer returns null for a missing key rather than throwing, so an
            // unknown code gives null here.
            return (string) attTypes[ typeId ];
        }
    }
}
