using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using PrireNor.PL.PersistenceEngine.Attributes;
using System.Reflection;
using System.ComponentModel;
using PrireNor.PL.PersistenceEngine.Exceptions;
using Prirenor.UtilCommon.Locks;
using PrireNor.PL.PersistenceEngine.Format;
using System.Data;
using Vision.Expression.Elements.Functions;

namespace PrireNor.PL.PersistenceEngine.Reflection
{
    /// <summary>
    /// This class is a helper for using basic table functionality.
    /// </summary>
    internal class BasicTableHelper
    {
        /// <summary>
        /// Guards _basicTablesCache. Lookups hold the read lock, and inserts upgrade it to a write
        /// lock.
        /// </summary>
        private readonly static CReaderWriterLockManager _basicTableLock = new CReaderWriterLockManager();
        private readonly static Dictionary<Type, BasicTableInfo> _basicTablesCache = new Dictionary<Type, BasicTableInfo>();

        /// <summary>
        /// Builds the info from TableAttribute on the type and from ColumnAttribute plus
        /// TypeColumnAttribute on its public properties, then caches it. It runs from
        /// GetBasicTableInfo while the read lock is held, which is why the insert upgrades that
        /// lock instead of taking a new one.
        /// </summary>
        private static BasicTableInfo createBasicTableInfo(Type type)
        {
            // First retrieve the info from the class attribute:
            object[] atts = type.GetCustomAttributes(typeof(TableAttribute), false);

            // Types without TableAttribute are rejected. Only the first attribute found is used,
            // and inherited ones are not searched.
            if (atts == null || atts.Length == 0)
            {
                throw new ReflectionOperationException("Class is not marked for persistence");
            }

            TableAttribute tableAtt = atts[0] as TableAttribute;

            BasicTableInfo info = new BasicTableInfo();
            info.TableName = tableAtt.Name;

            // Now retrieve the info from the property attributes, including key columns
            PropertyInfo[] props = type.GetProperties();
            // Descriptors are matched to properties by name, so values can later be read and set
            // through PropertyDescriptor.
            PropertyDescriptorCollection props2 = TypeDescriptor.GetProperties(type);
            foreach (PropertyInfo prop in props)
            {
                // Check if the property is persistent
                if (isBasicColumn(prop, info.TableName))
                {
                    ColumnInfo ci = ReflectionUtil.Instance.getColumnInfo(prop);
                    if (ci != null)
                    {
                        PropertyDescriptor property = props2[prop.Name];
                        ci.PropertyDescriptor = property;
                        TypeColumnAttribute tattr = getPropertyAttribute<TypeColumnAttribute>(prop);

                        // The TypeColumn name picks the role, compared case-insensitively. Id
                        // becomes the key, while Guid and Name set their flags. Columns with any
                        // other role are not added at all.
                        if (string.Compare(tattr.Name, "Id", true) == 0)
                        {
                            info.Key = ci.Name;
                            info.AddKeyColumn(ci);
                        }
                        else if (string.Compare(tattr.Name, "Guid", true) == 0)
                        {
                            info.HasGuid = true;
                            info.Guid = ci.Name;
                            info.AddColumn(ci);
                        }
                        else if (string.Compare(tattr.Name, "Name", true) == 0)
                        {
                            info.HasName = true;
                            info.Name = ci.Name;
                            info.AddColumn(ci);
                        }
                    }
                }
            }

            // Add column info to cache
            LockCookie cookie = new LockCookie();
            try
            {
                _basicTableLock.GetUpgradedWriteLock(ref cookie);
                // Another thread may have cached this type while the lock was upgraded, so the
                // entry is set rather than added.
                _basicTablesCache[type] = info;
            }
            finally
            {
                _basicTableLock.ReleaseUpgradedWriteLock(ref cookie);
            }

            return info;
        }

        /// <summary>
        /// Gets the basic table info.
        /// </summary>
        /// <param name="abstractType">Type of the abstract.</param>
        /// <returns>Table info </returns>
        internal static BasicTableInfo GetBasicTableInfo(Type abstractType)
        {
            // Returns the cached info, building it on the first request for a type. The read lock
            // is released in finally on both paths.
            BasicTableInfo tableInfo = null;
            try
            {
                _basicTableLock.GetReadLock();

                _basicTablesCache.TryGetValue(abstractType, out tableInfo);

                if (tableInfo != null)
                {
                    return tableInfo;
                }
                else
                {
                    return createBasicTableInfo(abstractType);
                }
            }
            finally
            {
                _basicTableLock.ReleaseReadLock(false);
            }
        }

        /// <summary>
        /// Determines whether the specified property info is basic column.
        /// </summary>
        /// <param name="propertyInfo">The property info.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <returns>
        /// <c>true</c> if the specified property info is basic column; otherwise, <c>false</c>.
        /// </returns>
        private static bool isBasicColumn(PropertyInfo propertyInfo, string tableName)
        {
            // A property counts only when it has both attributes. tableName is not consulted.
            ColumnAttribute catt = getPropertyAttribute<ColumnAttribute>(propertyInfo);
            TypeColumnAttribute tatt = getPropertyAttribute<TypeColumnAttribute>(propertyInfo);

            if (catt == null || tatt == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets an attribute associated a property.
        /// </summary>
        /// <typeparam name="T">The type of the attribute.</typeparam>
        /// <param name="propertyInfo">The property for which we need to find attributes.</param>
        /// <returns>The attribute if one was found, or null otherwise.</returns>
        private static T getPropertyAttribute<T>(PropertyInfo propertyInfo) where T : Attribute
        {
            object[] attributes = propertyInfo.GetCustomAttributes(typeof(T), false);
            if (attributes == null || attributes.Length == 0)
            {
                return null;
            }

            return attributes[0] as T;
        }

        /// <summary>
        /// Gets the basic columns.
        /// </summary>
        /// <param name="basicTableInfo">The basic table info.</param>
        internal static string GetBasicColumns(BasicTableInfo basicTableInfo)
        {
            // Create columns array
            StringBuilder sb = new StringBuilder();
            // Order is key, guid, then name. Each part ends with ", " and the final comma is
            // removed, so Id, Guid and Name give "Id, Guid, Name " with a trailing blank.
            sb.AppendFormat("{0}, ", basicTableInfo.Key);

            // Add guid column is needed
            if (basicTableInfo.HasGuid)
            {
                sb.AppendFormat("{0}, ", basicTableInfo.Guid);
            }

            // Add name column, is needed
            if (basicTableInfo.HasName)
            {
                sb.AppendFormat("{0}, ", basicTableInfo.Name);
            }

            if (sb.Length == 0)
            {
                throw new ReflectionOperationException("The class has no way to identify key columns");
            }

            // Remove last comma
            sb.Remove(sb.Length - 2, 1);

            return sb.ToString();
        }

        /// <summary>
        /// Gets the basic columns string array.
        /// </summary>
        /// <param name="basicTableInfo">The basic table info.</param>
        /// <returns>String array</returns>
        internal static string[] GetBasicColumnsArray(BasicTableInfo basicTableInfo)
        {
            // Same order as GetBasicColumns: key, then guid and name when present.
            List<string> columns = new List<string>();

            // Add key column
            columns.Add(basicTableInfo.Key);

            // Add guid column is needed
            if (basicTableInfo.HasGuid)
            {
                columns.Add(basicTableInfo.Guid);
            }

            // Add name column, is needed
            if (basicTableInfo.HasName)
            {
                columns.Add(basicTableInfo.Name);
            }

            if (columns.Count == 0)
            {
                throw new ReflectionOperationException("The class has no way to identify key columns");
            }

            return columns.ToArray();
        }

        /// <summary>
        /// Sets the basic property values.
        /// </summary>
        /// <param name="concreteObject">The concrete object.</param>
        /// <param name="drValue">The row data.</param>
        internal static void SetBasicPropertyValues(object concreteObject, DataRow drValue)
        {
            // Info is looked up for the base type of the object's runtime type, not the runtime
            // type itself.
            Type absType = concreteObject.GetType().BaseType;
            BasicTableInfo info = BasicTableHelper.GetBasicTableInfo(absType);
            List<ColumnInfo> list = info.ColumnsList;

            foreach (ColumnInfo ci in list)
            {
                string name = ci.Name;

                // If the column is not selected it is not inserted in the DataRow
                if (!drValue.Table.Columns.Contains(name))
                {
                    continue;
                }

                object value = null;
                value = drValue[name];

                // Enum and enumDB value adjustment
                if (value == null || value == DBNull.Value)
                {
                    continue;
                }

                object newValue;
                // Enum columns are parsed from the value's text. Other columns go through
                // ParseValue to the property type.
                if (!ci.IsEnum)
                {
                    newValue = FormatUtil.ParseValue(ci.PropertyDescriptor.PropertyType, value);
                }
                else
                {
                    newValue = Enum.Parse(ci.PropertyDescriptor.PropertyType, value.ToString());
                }
                ci.PropertyDescriptor.SetValue(concreteObject, newValue);
            }
        }

        /// <summary>
        /// Gets the name of the key column.
        /// </summary>
        /// <param name="abstractType">The type of the object that represents the database.</param>
        /// <returns>The name of the key column</returns>
        internal static string GetKeyColumn(Type abstractType)
        {
            BasicTableInfo info = GetBasicTableInfo(abstractType);
            return info.Key;
        }

        /// <summary>
        /// Gets the name of the database table.
        /// </summary>
        /// <param name="abstractType">The type of the object that represents the database.</param>
        /// <returns> Table</returns>
        public static string GetTableName(Type abstractType)
        {
            BasicTableInfo info = GetBasicTableInfo(abstractType);
            return info.TableName;
        }

        /// <summary>
        /// Retrieves the surrogate key associated to a business object.
        /// </summary>
        /// <param name="obj">The business object.</param>
        /// <returns> Surrogate Key</returns>
        public static object GetSurrogateKey(object obj)
        {
            // An abstract type is used as is. A concrete object is mapped through its base type,
            // as SetBasicPropertyValues does.
            Type type = obj.GetType();
            if (!type.IsAbstract)
            {
                type = type.BaseType;
            }
            BasicTableInfo info = GetBasicTableInfo(type);
            ColumnInfo idInfo = info.GetKeyColumnInfo;
            return idInfo.PropertyDescriptor.GetValue(obj);
        }

        /// <summary>
        /// Gets the surrogate key value.
        /// </summary>
        /// <param name="basicInfo">The basic table info.</param>
        /// <param name="rowValue">The row value.</param>
        /// <returns> The surrogate key</returns>
        public static object GetSurrogateKeyValue(BasicTableInfo basicInfo, DataRow rowValue)
        {
            // The row must contain the key column, since the DataRow indexer throws otherwise.
            // Null or DBNull there yields null.
            ColumnInfo idInfo = basicInfo.GetKeyColumnInfo;
            Type type = idInfo.PropertyDescriptor.PropertyType;
            object value = rowValue[idInfo.Name];
            if (value != null && value != DBNull.Value)
            {
                if (!idInfo.IsEnum)
                {
                    return FormatUtil.ParseValue(type, value);
                }
                else
                {
                    return Enum.Parse(type, value.ToString());
                }
            }
            else
            {
                return null;
            }
        }
    }
}
