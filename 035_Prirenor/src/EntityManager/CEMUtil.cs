using System;
using System.Globalization;
using Prirenor.DA.Defs;
using Prirenor.Settings;

namespace PrireNor.EntityManager
{
    /// <summary>
    /// Helpers of the entity manager: instance cache keys, settings thresholds and value formatting
    /// for parameters and filters.
    /// </summary>
    public static partial class CEMUtil
    {
        /// <summary>
        /// Attributes whose maximum length is below this threshold are handled as short texts;
        /// 0 (the default) turns the threshold off.
        /// </summary>
        public static int AttribMaxLengthThreshold
        {
            get { return CSettingsFactory.GetValue<int>("AttribMaxLengthThreshold", 0); }
        }

        /// <summary>
        /// A parameter entity with fewer instances than this is read whole; 0 (the default) never.
        /// </summary>
        public static int ParamEntityInstancesThreshold
        {
            get { return CSettingsFactory.GetValue<int>("ParamEntityInstancesThreshold", 0); }
        }

        /// <summary>
        /// The "EntityTesting" setting.
        /// </summary>
        public static bool EntityTesting
        {
            get { return CSettingsFactory.GetBoolean("EntityTesting"); }
        }

        /// <summary>
        /// Key of an entity instance in the instance caches ("EI", "EIR"): the entity id and the
        /// surrogate key value.
        /// </summary>
        public static string GetEntityInstanceCacheKey(int idEntity, object surrogateKeyValue)
        {
            return idEntity + "_" + Convert.ToString(surrogateKeyValue, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The BAInstanceCacheDate column value; DateTime.MinValue when it is null.
        /// </summary>
        public static DateTime GetInstanceCacheDate(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return DateTime.MinValue;
            }
            return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Size of a parameter of the given type holding the value: the text length for character
        /// types, the byte count for binary types and 0 for fixed-size types.
        /// </summary>
        public static int getColumnlength(EDataType dataType, object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return 0;
            }
            switch (dataType)
            {
                case EDataType.Char:
                case EDataType.VarChar:
                case EDataType.Text:
                case EDataType.NChar:
                case EDataType.NVarChar:
                case EDataType.NText:
                    return Convert.ToString(value, CultureInfo.InvariantCulture).Length;
                case EDataType.Binary:
                case EDataType.VarBinary:
                case EDataType.Image:
                    return value is byte[] bytes ? bytes.Length : value is sbyte[] sbytes ? sbytes.Length : 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The value written as a literal of a DataView filter: texts and guids in single quotes
        /// (quotes doubled), dates between # in invariant format, numbers and booleans invariant,
        /// null as NULL.
        /// </summary>
        public static string GetQuotedValue(object value, EDataType dataType)
        {
            if (value == null || value == DBNull.Value)
            {
                return "NULL";
            }
            switch (dataType)
            {
                case EDataType.Char:
                case EDataType.VarChar:
                case EDataType.Text:
                case EDataType.NChar:
                case EDataType.NVarChar:
                case EDataType.NText:
                case EDataType.Guid:
                    return "'" + Convert.ToString(value, CultureInfo.InvariantCulture).Replace("'", "''") + "'";
                case EDataType.DateTime:
                case EDataType.SmallDateTime:
                    return "#" + Convert.ToDateTime(value, CultureInfo.InvariantCulture).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "#";
                default:
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
