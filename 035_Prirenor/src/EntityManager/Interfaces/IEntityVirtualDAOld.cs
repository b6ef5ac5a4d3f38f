/*
 * Disposable data-access contract over the rows of an entity source. Init receives a provider and
 * a metadata dictionary. The other methods read one row, a filtered table, or a single attribute;
 * check existence; and add, update or delete one row.
 */
using System;
using System.Collections.Specialized;
using System.Collections;
using System.Data;
using PrireNor.EntityManager.Implementation;

namespace PrireNor.EntityManager.Interfaces
{
	public interface IEntityVirtualDAOld : IDisposable
	{
		void Init(IProviderVirtualDA objProvider, HybridDictionary htMetadata);
		/// <summary>
		/// Key column names, key values and key data types are passed side by side, with one entry
		/// per key column.
		/// </summary>
		DataSet GetEntityInstance(string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues, string[] arrsColList, Prirenor.DA.Defs.EDataType[] keyTypes);
		DataSet GetEntityInstancesTable(string sEntSource, string[] arrsKeyColumns, string[] arrsColList, string sFilterText, bool bFillSchema, int iTopReturnRows);
		object GetAttributeValue(string sEntSource, string[] arrsKeyColumns,object[] arroKeyValues, string sAttrSource, Prirenor.DA.Defs.EDataType[] keyTypes);
		bool ExistsEntityInstance(string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues, Prirenor.DA.Defs.EDataType[] keyTypes);
		/// <summary>
		/// This overload returns an int instead of a bool and checks one column value, with its own
		/// data type, together with the key arrays.
		/// </summary>
		int ExistsEntityInstance(string sEntSource, string sColumn, object oValue, string[] arrsKeyColumns, object[] arroKeyValues, Prirenor.DA.Defs.EDataType columnDataType, Prirenor.DA.Defs.EDataType[] keyTypes);

		#region Single row methods
		/// <summary>
		/// Add and update both take auto-column names and types along with the row values, and both
		/// return a Hashtable.
		/// </summary>
		Hashtable AddEntity(string sEntSource, Hashtable htAddCols, string[] arrsKeyColumns, object[] arroKeyValues, string[] arrsAutoColumns, Prirenor.DA.Defs.EDataType[] addColTypes, Prirenor.DA.Defs.EDataType[] keyTypes, Prirenor.DA.Defs.EDataType[] autoTypes);
		Hashtable UpdateEntity(string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues, Hashtable htUpdateCols, string[] arrsAutoColumns, Prirenor.DA.Defs.EDataType[] updateColTypes, Prirenor.DA.Defs.EDataType[] keyTypes, Prirenor.DA.Defs.EDataType[] autoTypes);
		bool DeleteEntity(string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues, Prirenor.DA.Defs.EDataType[] keyTypes);

        #endregion

       
    }
}
