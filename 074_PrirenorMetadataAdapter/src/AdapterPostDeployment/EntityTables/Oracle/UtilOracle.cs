/*
 * Builds Oracle DDL fragments for entity tables: a primary key constraint statement, and the
 * column type for an attribute. For the type, the data type is resolved for Oracle with a new
 * resolver, and any "(...)" suffix is cut off. The final type text is then chosen from that base
 * name together with the column's precision, scale or size. Unsupported combinations throw.
 */
using System;
using Prirenor.DA.Defs;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Common;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Entities.Enum;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.Oracle
{
    internal static class UtilOracle
    {
        /// <summary>
        /// Example: table "T", PrimaryKey "PK_T", SurrogateKey "ID" gives "ALTER TABLE T  ADD
        /// CONSTRAINT PK_T PRIMARY KEY  (ID) ". A non-empty nameBusinessKeys replaces the surrogate
        /// key inside the parentheses.
        /// </summary>
        internal static string BuildPrimaryKeysScript(Entity entity, string tablename, string nameBusinessKeys = null)
        {
            string nullable = string.Empty;
            return string.Format("ALTER TABLE {0} {3} ADD CONSTRAINT {1} PRIMARY KEY  ({2}) ",
                tablename,
                entity.PrimaryKey,
                !string.IsNullOrEmpty(nameBusinessKeys) ? nameBusinessKeys : entity.SurrogateKey, nullable
                );
        }

        internal static string GetDbTypeAsString(Attrib attrib)
        {
            AttributeDataType attributeDataType = Util.FindAttributeDataType(attrib, new AdapterAttributeDataTypeResolver(), EProviderType.Oracle);
            string dbType;
            string dataType = attributeDataType.DataType.ToUpper();
            // For example, "VARCHAR2(50)" becomes "VARCHAR2", and "NUMBER(10,2)" becomes "NUMBER".
            if (dataType.Contains("("))
            {
                dataType = dataType.Substring(0, dataType.IndexOf("("));
            }

            // When the resolved AttribType equals 29, the base name is used as is, ahead of every
            // other rule.
            if (attributeDataType.AttribType == 29)
            {
                dbType = dataType;
            }
            else if (dataType == "NUMBER" || dataType == "MONEY")
            {
                // Null precision or scale counts as 0.
                int precision = attrib.Column.NumericPrecision ?? 0;
                int scale = attrib.Column.NumericScale ?? 0;
                if (attrib.AttribType == AttribType.Boolean)
                {
                    dbType = "NUMBER(1,0)";
                }
                else
                {
                    // A missing precision throws for every numeric attribute except a boolean one.
                    if (precision == 0)
                    {
                        throw new Exception(string.Format("Attribute {0} is numeric but does not have number precision.", attrib.Source));
                    }

                    // Scale -1 maps to FLOAT, and precision -1 becomes 36. For example, precision
                    // 10 with scale 2 gives NUMBER(10,2), and precision -1 with scale 0 gives
                    // NUMBER(36).
                    if (scale == -1)
                    {
                        dbType = "FLOAT";
                    }
                    else if (scale == 0)
                    {
                        dbType = "NUMBER(" + (precision == -1 ? "36" : precision.ToString()) + ")";
                    }
                    else
                    {
                        dbType = string.Format(
                            "NUMBER({0},{1})",
                            precision == -1 ? "36" : precision.ToString(),
                            scale);
                    }
                }
            }
            else if (dataType == "CHAR" || dataType == "NCHAR" || dataType == "VARCHAR2" || dataType == "NVARCHAR2" || dataType == "VARCHAR" || dataType == "NVARCHAR" || dataType == "RAW")
            {
                // The column size is appended. For example, NVARCHAR2 with Size 100 gives
                // "NVARCHAR2(100)".
                dbType = string.Format("{0}({1})", dataType, attrib.Column.Size);
            }
            else if (dataType == "FLOAT" || dataType == "REAL")
            {
                // Precision 63 maps to REAL. Any other precision keeps the resolved name.
                dbType = ((attrib.Column.NumericPrecision ?? 0) == 63) ? "REAL" : dataType;
            }
            else if (dataType == "DATE" || dataType == "TIMESTAMP" || dataType == "LONG" || dataType == "LONG RAW" || dataType == "CLOB" || dataType == "NCLOB" || dataType == "BLOB")
            {
                dbType = dataType;
            }
            else if (dataType == "IMAGE")
            {
                dbType = "BLOB";
            }
            else
            {
                throw new Exception("Unable to find database Datatype " + dataType + ".");
            }

            return dbType.ToUpper();
        }
    }
}
