/*
 * Builds the data tables behind combo (select) controls, reads combo and fixed values, and renders
 * a favorites combo with its client script. The main GetComboDataTable picks one of four branches
 * by display attribute. Each branch loads rows from the entity, localizes them, drops disabled
 * list instances and re-adds a disabled selected instance, then stores the table in
 * htDataTableCache. The shorter overloads funnel into it. Value readers go through the scope or
 * through the XPath helpers, which all resolve against the form's oEntity via
 * BACEntityManagerUtil. dComboFavorites writes a select, a button that opens a modal picker, and
 * the callback that adds the picked option.
 */
using System;
using System.Text;
using System.Data;
using System.Collections;
using System.Web.UI;
using System.Security;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Linq;

using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.BL.Item;
using PrireNor.BL.User;
using PrireNor.EntityManager;
using PrireNor.WFES;
using PrireNor.UI.Util;
using PrireNor.Organization;
using PrireNor.Log;
using PrireNor.BL;
using PrireNor.Cache;
using Prirenor.Trace;
using Prirenor.UtilCommon;
using Prirenor.BusinessEntities;
using Prirenor.BusinessEntities.Forms;
using Prirenor.Interfaces.Entities;
using PrireNor.Render.Util;
using Prirenor.DA.Defs;
using PrireNor.PAL.Util;
using PrireNor.PAL.BeanUtils;
using PrireNor.Rules;
using PrireNor.PAL;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render
{
	public partial class CMagicForm : IMagicForm, IDisposable
	{
		#region Data Helpers

		/// <summary>
		/// Gets the data table used to fill a combo, caching the results per entity, display attribute, order and filter.
		/// </summary>
		/// <param name="oEnt"></param>
		/// <param name="idDisplayAttrib"></param>
		/// <param name="idOrderAttrib"></param>
		/// <param name="sFilterValueCombo"></param>
		/// <returns></returns>
		protected virtual DataTable GetComboDataTable(CEntity oEnt, object idDisplayAttrib, object idOrderAttrib, string sFilterValueCombo, object oValue, bool bSelectValuesFromFirst, ref string sDisplayColumn, SPropertyForm sPF, ref EDataType DisplayAttribType, ref EDataType AdditionalDisplayAttribType, bool bValueFromRenderDefault)
		{
			// An empty order attribute becomes 0, and every branch treats 0 as no ordering:
			// EnsureComboSelectedValue gets a null order attribute, and the related-entity branch
			// sorts rows by hand.
			int orderBy = (IsEmpty(idOrderAttrib)) ? 0 : Convert.ToInt32(idOrderAttrib);
			DataTable dtResults;
			string sCacheKey;

			// Four branches depend on idDisplayAttrib: null uses the entity's own display
			// attribute, 0 loads every column, an attribute with a related entity lists that
			// entity, and any other attribute lists its own values. Each branch puts its own tag
			// (_0_ to _3_) in the cache key so that otherwise equal keys never collide across
			// branches.
			if (IsNull(idDisplayAttrib))
			{
				// Example: entity id 12 with no surrogate key value, display attribute Name, order
				// 0 and an empty filter give "12_0_Name_0_null_0_". The filter text is appended as
				// is, so each distinct filter gets its own cache entry.
				sCacheKey = oEnt.Id.ToString()
							+ "_"
							+ (IsNull(oEnt.SurrogateKeyValue) ? "0" : oEnt.SurrogateKeyValue.ToString())
							+ "_"
							+ oEnt.DisplayAttrib
							+ "_0_null_"
							+ orderBy.ToString()
							+ "_"
							+ sFilterValueCombo;
				// The ref outputs DisplayAttribType and AdditionalDisplayAttribType are only
				// assigned on a cache miss; on a hit they keep whatever the caller passed in.
				if (htDataTableCache[sCacheKey] == null)
				{
					string sDisplayAttribute = oEnt.DisplayAttrib;
					
					// A combo needs display text, so an entity without a display attribute stops
					// the whole form render with an exception naming the entity.
					if (sDisplayAttribute == string.Empty)
						throw new Exception(string.Format("Entity '{0}' is being used in a combo, and does not have display attrib. Unable to display the form",oEnt.Name));
					DisplayAttribType = oEnt.Attributes[sDisplayAttribute].Type;
				
					//Additional display attribute
					if (sPF.RenderEx.ContainsKey("idAdditionalDisplayAttrib"))
					{
						// The extra attribute is appended as a comma-separated column list. For
						// example, Name plus an attribute named Code gives "Name,Code", and that
						// string is what GetDataTable and GetLocalizedDataTable receive.
						sDisplayAttribute += ",";
						sDisplayAttribute += oEnt.
							AttributesID[Convert.ToInt32(sPF.RenderEx["idAdditionalDisplayAttrib"])].Name;
	
						AdditionalDisplayAttribType = oEnt.
							AttributesID[Convert.ToInt32(sPF.RenderEx["idAdditionalDisplayAttrib"])].Type;
					}
					
					// Here localization is applied to every entity type, while the zero and
					// plain-attribute branches localize only BA_LIST_SINGLE_ENTITY entities.
					dtResults = oEnt.GetLocalizedDataTable(
						oEnt.GetDataTable(sDisplayAttribute, 0, null, orderBy, sFilterValueCombo), sDisplayAttribute);
					dtResults = FilterDisabledInstances(oEnt, dtResults, "");
					// Records the column list actually requested on the table itself, so cached
					// copies carry it too.
					dtResults.ExtendedProperties.Add("DisplayAttrib", sDisplayAttribute);

					// This runs before caching, so a disabled row it injects stays in the cached
					// table and is served to later calls with the same key, whatever their oValue.
					EnsureComboSelectedValue(dtResults, oEnt, oEnt.Attributes[oEnt.DisplayAttrib], ( orderBy > 0) ? oEnt.AttributesID[orderBy] : null, oValue, bValueFromRenderDefault);
					htDataTableCache.Add(sCacheKey, dtResults);
				}
				else
				{
					dtResults = (DataTable)htDataTableCache[sCacheKey];
				}
				// Set on both hit and miss. It ends as the Source of the display attribute, not
				// its name, unless the display attribute is empty.
				sDisplayColumn = oEnt.DisplayAttrib;
				
				if (sDisplayColumn != string.Empty)
					sDisplayColumn = oEnt.Attributes[sDisplayColumn].Source;
			}
			else if (Convert.ToInt32(idDisplayAttrib) == 0)
			{
				// The key holds the literal "0" rather than the entity's display attribute name.
				sCacheKey = oEnt.Id.ToString()
							+ "_"
							+ (IsNull(oEnt.SurrogateKeyValue) ? "0" : oEnt.SurrogateKeyValue.ToString())
							+ "_"
							+ idDisplayAttrib.ToString()
							+ "_1_null_"
							+ orderBy.ToString()
							+ "_"
							+ sFilterValueCombo;
				if (htDataTableCache[sCacheKey] == null)
				{
					// Display attribute id 0 requests all columns through the integer overload of
					// GetDataTable.
					dtResults = oEnt.GetDataTable(0, 0, null, orderBy, sFilterValueCombo);

					if (oEnt.Type == EntityType.BA_LIST_SINGLE_ENTITY)
						dtResults = oEnt.GetLocalizedDataTable(dtResults, "*");
					
					dtResults = FilterDisabledInstances(oEnt, dtResults, "");

					EnsureComboSelectedValue(dtResults, oEnt, oEnt.Attributes[oEnt.DisplayAttrib], (orderBy > 0) ? oEnt.AttributesID[orderBy] : null, oValue, bValueFromRenderDefault);
					htDataTableCache.Add(sCacheKey, dtResults);
				}
				else
				{
					dtResults = (DataTable)htDataTableCache[sCacheKey];
				}
				// The display column is chosen by position as the second column of the table, so
				// the loaded table must have at least two columns.
				sDisplayColumn = dtResults.Columns[1].ColumnName;
			}
			else
			{
				// A nonzero id is resolved by number in AttributesID.
				CAttribute oAttrib = oEnt.AttributesID[Convert.ToInt32(idDisplayAttrib)];

				if (oAttrib.IdRelatedEntity > 0)
				{
					CEntity oRelEnt = CEntityManager.GetEntity(oAttrib.IdRelatedEntity);
					// The key names only the related entity, order and filter. It includes neither
					// the source entity, the attribute nor bSelectValuesFromFirst, so every call
					// reaching this branch with the same related entity, order and filter reuses
					// the first table stored.
					sCacheKey = oRelEnt.Id.ToString()
								+ "_"
								+ (IsNull(oRelEnt.SurrogateKeyValue) ? "0" : oRelEnt.SurrogateKeyValue.ToString())
								+ "_"
								+ oRelEnt.DisplayAttrib
								+ "_2_null_"
								+ orderBy.ToString()
								+ "_"
								+ sFilterValueCombo;
					if (htDataTableCache[sCacheKey] == null)
					{
						// When false, the combo lists all instances of the related entity
						// directly. When true, it takes the attribute's values from the source
						// entity and swaps each foreign key for the related display text through
						// MergeComboResults.
						if (!bSelectValuesFromFirst)
						{
							dtResults = oRelEnt.GetLocalizedDataTable(
								oRelEnt.GetDataTable(oRelEnt.DisplayAttrib, 0, null, orderBy, sFilterValueCombo), oRelEnt.DisplayAttrib);
							dtResults = FilterDisabledInstances(oRelEnt, dtResults, "");
							
							EnsureComboSelectedValue(dtResults, oRelEnt, oRelEnt.Attributes[oRelEnt.DisplayAttrib], (orderBy > 0) ? oRelEnt.AttributesID[orderBy] : null, oValue, bValueFromRenderDefault);

						}
						else
						{
							dtResults = oEnt.GetLocalizedDataTable(
								oEnt.GetDataTable(Convert.ToInt32(idDisplayAttrib), 0, null, orderBy, sFilterValueCombo), "*");
							// After merging, the foreign key column oAttrib.Source is gone and a
							// column named after the related display attribute holds the text.
							dtResults = this.MergeComboResults(dtResults, oRelEnt, oAttrib);
							// Disabled filtering here uses the source entity's type and disabled
							// column, not the related entity's.
							dtResults = FilterDisabledInstances(oEnt, dtResults, "");
							EnsureComboSelectedValue(dtResults, oEnt, oAttrib, (orderBy > 0) ? oEnt.AttributesID[orderBy] : null, oValue, bValueFromRenderDefault);
							//Sort Manually
							if (orderBy == 0)
							{
								// The table is copied first because Clear empties the original.
								// The copy's rows are then re-added in ascending order of the
								// related display column, since Select with an empty filter
								// returns every row in that sort.
								DataTable sortedTable = dtResults.Copy();
								dtResults.Clear();
								DataRow[] rows = sortedTable.Select("", oRelEnt.DisplayAttrib);

								for (int i = 0, l = rows.Length; i < l; i++)
								{
									// ItemArray copies values by position, which works because
									// Copy kept the same column layout.
									dtResults.Rows.Add(rows[i].ItemArray);
								}
							}

						}
						htDataTableCache.Add(sCacheKey, dtResults);
					}
					else
					{
						dtResults = (DataTable)htDataTableCache[sCacheKey];
					}
					// Unlike the other branches, this yields the related entity's DisplayAttrib
					// name, not a Source column.
					sDisplayColumn = oRelEnt.DisplayAttrib;
				}
				else
				{
					sCacheKey = oEnt.Id.ToString()
								+ "_"
								+ (IsNull(oEnt.SurrogateKeyValue) ? "0" : oEnt.SurrogateKeyValue.ToString())
								+ "_"
								+ idDisplayAttrib.ToString()
								+ "_3_null_"
								+ orderBy.ToString()
								+ "_"
								+ sFilterValueCombo;
                    if (htDataTableCache[sCacheKey] == null)
					{
						// The chosen attribute's name becomes the column list, possibly extended
						// below with the additional display attribute.
						string sDisplayAttribute = oEnt.AttributesID[idDisplayAttrib].Name;
						DisplayAttribType = oEnt.Attributes[sDisplayAttribute].Type;

						//Additional display attribute
						if (sPF.RenderEx.ContainsKey("idAdditionalDisplayAttrib"))
						{
							sDisplayAttribute += ",";
							sDisplayAttribute += oEnt.
								AttributesID[Convert.ToInt32(sPF.RenderEx["idAdditionalDisplayAttrib"])].Name;
	
							AdditionalDisplayAttribType = oEnt.
								AttributesID[Convert.ToInt32(sPF.RenderEx["idAdditionalDisplayAttrib"])].Type;
						}

						// The string overload loads only the listed columns, and only list
						// entities are localized.
						dtResults = oEnt.GetDataTable(sDisplayAttribute, 0, null, orderBy, sFilterValueCombo);

                        if (oEnt.Type == EntityType.BA_LIST_SINGLE_ENTITY)
							dtResults = oEnt.GetLocalizedDataTable(dtResults, sDisplayAttribute);
						
						dtResults = FilterDisabledInstances(oEnt, dtResults, "");

						// Passing oAttrib means an injected disabled row fills this attribute's
						// Source column.
						EnsureComboSelectedValue(dtResults, oEnt, oAttrib, (orderBy > 0) ? oEnt.AttributesID[orderBy] : null, oValue, bValueFromRenderDefault);
						htDataTableCache.Add(sCacheKey, dtResults);
					}
					else
					{
						dtResults = (DataTable)htDataTableCache[sCacheKey];
					}
					// The display column is the attribute's Source, looked up again by numeric id.
					sDisplayColumn = oEnt.AttributesID[Convert.ToInt32(idDisplayAttrib)].Source;
				}
			}
			return dtResults;
		}

		protected DataTable GetComboDataTable(CEntity oEnt, object idDisplayAttrib, object idOrderAttrib, string sFilterValueCombo, object oValue, SPropertyForm sPF)
		{

			return GetComboDataTable(oEnt, idDisplayAttrib, idOrderAttrib, sFilterValueCombo, oValue, false, sPF);

		}

		/// <summary>
		/// Convenience overload that throws away the display column and type outputs, starting them
		/// as empty and EDataType.None.
		/// </summary>
		protected DataTable GetComboDataTable(SPropertyForm sPF, string sFilterValueCombo, object oValue)
		{
			string sDisplayColumn = string.Empty;
			EDataType DisplayAttribType = EDataType.None;
			EDataType AdditionalDisplayAttribType = EDataType.None;

			return this.GetComboDataTable(sPF, sFilterValueCombo, oValue,
					ref sDisplayColumn,
					ref DisplayAttribType,
					ref AdditionalDisplayAttribType);
		}

		protected DataTable GetComboDataTable(SPropertyForm sPF, string sFilterValueCombo, object oValue,
					ref string sDisplayColumn, ref EDataType DisplayAttribType,
					ref EDataType AdditionalDisplayAttribType)
		{
			return this.GetComboDataTable(sPF, sFilterValueCombo, oValue,
					ref sDisplayColumn, ref DisplayAttribType, 
					ref AdditionalDisplayAttribType, false);
		}


        /// <summary>
        /// Loads the related entity from sPF.idEntRelated with no instance value. It always sets
        /// bSelectValuesFromFirst to true, so related-entity attributes go through the
        /// MergeComboResults path.
        /// </summary>
        protected DataTable GetComboDataTable(SPropertyForm sPF, string sFilterValueCombo, object oValue,
					ref string sDisplayColumn, ref EDataType DisplayAttribType, 
					ref EDataType AdditionalDisplayAttribType, bool bValueFromRenderDefault)
		{
			CEntity oEnt = GetEntityInstance(Convert.ToInt32(sPF.idEntRelated), null);
			bool bSelectValuesFromFirst = true;

			return this.GetComboDataTable(oEnt, sPF.idDisplayAttrib,
							sPF.idOrderByAttrib, sFilterValueCombo, oValue,
                            bSelectValuesFromFirst, ref sDisplayColumn,
							sPF, ref DisplayAttribType, ref AdditionalDisplayAttribType, bValueFromRenderDefault);

		}

        /// <summary>
        /// Merges combo results.
        /// </summary>
        /// <param name="dtResults">The dt results.</param>
        /// <param name="oRelEnt">The o rel ent.</param>
        /// <param name="oAttrib">The o attrib.</param>
        /// <returns>DataTable.</returns>
        protected DataTable MergeComboResults(DataTable dtResults, CEntity oRelEnt, CAttribute oAttrib)
		{
			// Loads every column and instance of the related entity, localized, to look up display
			// text by key.
			DataTable oTable = oRelEnt.GetLocalizedDataTable(oRelEnt.GetDataTable("*", "", null, "", ""), "*");
			string sKey = CEntityManager.GetEntity(oAttrib.IdRelatedEntity).SurrogateKey;
			// The view is sorted by the surrogate key because FindRows searches on the sort
			// column.
			DataView oFilterDataView = new DataView(oTable, "", sKey, DataViewRowState.CurrentRows);

			// The new display column takes its name and type from the related table and starts as
			// DBNull in every row.
			dtResults.Columns.Add(oTable.Columns[oRelEnt.DisplayAttrib].ColumnName
								, oTable.Columns[oRelEnt.DisplayAttrib].DataType);

			int length = dtResults.Rows.Count;
			for (int i = 0; i < length; i++)
			{
				// Rows with a null or DBNull key keep a DBNull display cell.
				if (dtResults.Rows[i][oAttrib.Source] != null && dtResults.Rows[i][oAttrib.Source] != DBNull.Value)
				{
					// Keys are converted to int, so a non-numeric key throws. Example: a row
					// holding key 7, with a related row 7 whose display is Blue, gets Blue; only
					// the first match is used.
					int iKeyValue = Convert.ToInt32(dtResults.Rows[i][oAttrib.Source]);
					DataRowView[] oFoundDataViews = oFilterDataView.FindRows(iKeyValue);
					if (oFoundDataViews.Length > 0)
					{
						DataRow oFoundDataRow = oFoundDataViews[0].Row;
						dtResults.Rows[i][oRelEnt.DisplayAttrib] = oFoundDataRow[oRelEnt.DisplayAttrib];
					}

				}
			}

			// The foreign key column is dropped after the lookup, so the returned table holds
			// display text in its place.
			dtResults.Columns.Remove(oAttrib.Source);

			return dtResults;
		}


		/// <summary>
		///  Check whether an instance is disabled or not and filter it in order by columns
		/// </summary>
		protected DataTable FilterDisabledInstances(CEntity oEnt, DataTable dtData, string sOrderColumn)
		{
			// Only BA_LIST_SINGLE_ENTITY tables are filtered; any other type returns the same
			// table instance unchanged.
			if (oEnt.Type == EntityType.BA_LIST_SINGLE_ENTITY)
			{
				// Clone copies only the schema, so the result holds just the rows kept below.
				DataTable dtCloned = dtData.Clone();
				// Keeps rows whose column named by DisabledColumnName equals 0.
				string sFilter = string.Format("{0} = 0", oEnt.DisabledColumnName);

				// An empty sOrderColumn keeps the source row order; every call in this file passes
				// an empty string.
				DataView oDV = new DataView(dtData, sFilter, sOrderColumn, DataViewRowState.CurrentRows);
				foreach (DataRowView drv in oDV)
				{
					DataRow drNew = dtCloned.NewRow();
					// Values are copied column by column by name from the view row into the new
					// row.
					foreach (DataColumn dc in dtCloned.Columns)
						drNew[dc.ColumnName] = drv[dc.ColumnName];

					dtCloned.Rows.Add(drNew);
				}
				// Marks the copied rows Unchanged, so the table reports no pending changes.
				dtCloned.AcceptChanges();

				return dtCloned;
			}
			return dtData;
		}

		/// <summary>
		/// Ensure the selected value is present on the given combo table
		/// when edit a grid row it does not load up correctly the selected values on the dropdowns 
		/// </summary>
		/// <param name="dtTable"></param>
		/// <param name="oEntMD"></param>
		/// <param name="oDisplayAttribMD"></param>
		/// <param name="oOrderAttribMD"></param>
		/// <param name="oValue"></param>
		protected virtual void EnsureComboSelectedValue(DataTable dtTable, CEntity oEntMD,
			CAttribute oDisplayAttribMD, CAttribute oOrderAttribMD, object oValue)
		{
			// Passes false for bValueFromRenderDefault, so a disabled selected instance is always
			// added back.
			EnsureComboSelectedValue(dtTable, oEntMD, oDisplayAttribMD, oOrderAttribMD, oValue, false);
		}

		/// <summary>
		/// Ensure the selected value is present on the given combo table
		/// when edit a grid row it does not load up correctly the selected values on the dropdowns
		/// </summary>
		/// <param name="dtTable"></param>
		/// <param name="oEntMD"></param>
		/// <param name="oDisplayAttribMD"></param>
		/// <param name="oOrderAttribMD"></param>
		/// <param name="oValue"></param>
		/// <param name="bValueFromRenderDefault">Defines whether the received value comes from the render's default value</param>
		protected virtual void EnsureComboSelectedValue(DataTable dtTable, CEntity oEntMD,
			CAttribute oDisplayAttribMD, CAttribute oOrderAttribMD, object oValue, bool bValueFromRenderDefault)
		{
			// Only list entities with a non-null, non-empty value are checked; everything else
			// leaves the table as it is.
			if (oEntMD.Type == EntityType.BA_LIST_SINGLE_ENTITY
				&& !UtilCommons.IsNull(oValue) && !oValue.ToString().Equals(string.Empty))
			{
				CEntity oEntity = CEntityManager.GetEntity(oEntMD.Name, oValue);
				// FilterDisabledInstances removes disabled rows, so a currently selected disabled
				// instance would be missing from the combo; this puts it back as a row so the
				// current value can still show.
				if (oEntity.Disabled || oEntity.VirtualStatus == InstanceVirtualStatus.DisabledInstance)
				{
					// A value that comes only from the render default is not added back, so a
					// default never selects a disabled instance.
					if (!bValueFromRenderDefault)
					{
						DataRow drInstance = dtTable.NewRow();
						
						// Only the key, display and optional order columns are filled; other
						// columns stay DBNull. The row is appended last, outside any sort order.
						drInstance[oEntity.SurrogateKey] = oValue;
						drInstance[oDisplayAttribMD.Source] = oEntity.AttributesID[oDisplayAttribMD.Id].Value;

						if (oOrderAttribMD != null)
							drInstance[oOrderAttribMD.Source] = oEntity.AttributesID[oOrderAttribMD.Id].Value;

						dtTable.Rows.Add(drInstance);

						dtTable.AcceptChanges();
					}
				}
			}
		}

		#endregion

		#region XPath compliance methods

		/// <summary>
		/// Each XPath helper resolves a path against the form's oEntity through
		/// BACEntityManagerUtil.
		/// </summary>
		protected CEntity GetEMEntityXPath(string sAttPath)
		{
			return BACEntityManagerUtil.GetEMEntityXPath(oEntity, sAttPath);
		}

		protected CAttribute GetEMAttXPath(string sAttPath)
		{
			return BACEntityManagerUtil.GetEMAttXPath(oEntity, sAttPath);
		}

		protected CAttribute GetEMAttXPath(string sAttPath, bool bRemoveFilters)
		{
			return BACEntityManagerUtil.GetEMAttXPath(oEntity, sAttPath, bRemoveFilters);
		}
		
		protected object GetEMValueXPath(string sAttPath)
		{
			return BACEntityManagerUtil.GetEMValueXPath(oEntity, sAttPath);
		}
		
		protected void SetEMValueXPath(string sAttPath, object ovalue)
		{
			BACEntityManagerUtil.SetEMValueXPath(oEntity, sAttPath, ovalue);
		}

		#endregion

        #region Value Retrievers

        /// <summary>
        /// Returns DBNull when the property is not fixed. Otherwise it tries the related entity's
        /// display value, then a grid-multiple path, and falls back to sPF.oValue.
        /// </summary>
        protected virtual object GetFixedValue(SPropertyForm sPF, object oValue)
        {
            //fixed values
            if (sPF.isFixedValue)
            {
                if (!UtilCommons.IsNull(sPF.idEntRelated)
                    && !UtilCommons.IsNull(oValue))
                {
                    CEntity oRelEnt = CEntityManager.GetEntity(Convert.ToInt32(sPF.idEntRelated), oValue);
                    // An explicit display attribute wins over the entity's own. If neither is set,
                    // execution falls through to sPF.oValue.
                    if (!UtilCommons.IsNull(sPF.idDisplayAttrib))
                        return oRelEnt.AttributesID[Convert.ToInt32(sPF.idDisplayAttrib)].Value;
                    else if (!UtilCommons.IsNull(oRelEnt.DisplayAttrib))
                        return oRelEnt.Attributes[oRelEnt.DisplayAttrib].Value;
                }
                else if (m_bRenderingMultipleMultiple
                    && sPF.sXPath.Length > 0
                    && sPF.sXPath.Contains(".")
                    && !UtilCommons.IsNull(oValue))
                {
                    // Render Attribute for grid multiple
                    string[] sAttributes = sPF.sXPath.Split(new char[] { '.' });

                    // Gets Grid Name
                    string gridName = sAttributes[0];

                    // Gets foreign key
                    string foreignKeyAttribute = sPF.sXPath.Substring(gridName.Length + 1);

                    // Gets entity column caption attribute
                    string entityDisplayName = sAttributes[sAttributes.Length - 1];

                    // Get Grid container
                    CEntity containerEntity = GetEntityInstance(sPF.sEntityContext + "." + gridName);

                    // Example path "Lines.Product.Name" gives gridName Lines, foreignKeyAttribute
                    // "Product.Name" and entityDisplayName Name. A missing grid attribute or one
                    // without a related entity falls through to sPF.oValue.
                    if (((Hashtable)containerEntity.Attributes).ContainsKey(gridName))
                    {
                        // Gets grid attribute
                        CAttribute oAttribute = containerEntity.Attributes[gridName];

                        if (oAttribute.IdRelatedEntity > 0)
                        {
                            // Gets related entity definition
                            CEntity oRelatedReEntity = CEntityManager.GetEntity(oAttribute.IdRelatedEntity, oValue);

                            //Gets related entity instance
                            CEntity oRelatedReEntityInstance = GetEntityInstance(foreignKeyAttribute, false, oRelatedReEntity);

                            // Returns the value of the attribute named by the path's last segment
                            // on the related instance.
                            return oRelatedReEntityInstance.Attributes[entityDisplayName].Value;
                        }
                    }
                }
                // Fallback for fixed values that could not be resolved through a related entity.
                return sPF.oValue;
            }
            else
            {
                return DBNull.Value;
            }
        }

        protected virtual object GetComboValue(SPropertyForm sPF, object oValue)
		{
			return GetComboValue(sPF, oValue, sPF.idDisplayAttrib);
		}

        /// <summary>
        /// Gets the combo value.
        /// </summary>
        /// <param name="sPF"><c>SPropertyForm</c> Instance</param>
        /// <param name="oValue">Value received for renderization</param>
        /// <param name="idAttrib">Id of attribute will be resolved for "ini" value</param>
        /// <returns>Combo value</returns>
        protected virtual object GetComboValue(SPropertyForm sPF, object oValue, object idAttrib)
        {
			// Fixed values skip path resolution entirely.
			if (sPF.isFixedValue)
			{
				return GetFixedValue(sPF, oValue);
			}

			//Retrieve current displayAttrib for show non-updated-data after a render.set isDirty
			string sDisplayAttribute = GetDisplayAttribute(sPF, idAttrib, true);
			// Builds the path from the prefix, name prefix, name, "__" and display attribute.
			// pathKey keeps this full path for localization even after sVarName is shortened
			// below.
			string sVarName = BAUtil.BuildXPath(sXpathPrefix + sPF.sNamePrefix + sPF.sName + "__" + sDisplayAttribute);
			string pathKey = sVarName;

			object elValue = null;

			// for elscope se usa el scope y no el entitymanager
			if (GetScopeEnabled())
			{
				object elScope = null;
				if (!IsEmpty(sPF.sEntityContext))
				{
					// The base entity is the text after the last "__". For example, "A__B__Order"
					// gives Order; with no "__", LastIndexOf returns -1, so the substring starts
					// at index 1.
					string baseEntity = sPF.sEntityContext.Substring(
										sPF.sEntityContext.LastIndexOf("__")
										+ 2);
					// Looks for a grid scope cached in the operation cache under the base entity.
					elScope = CCacheManager.OperationCache.GetData("RENDER_GRID_TMP",
						"BASEENTITY_" + baseEntity);
				}
				if (elScope != null)
				{
					string basePath = BAUtil.BuildXPath(sXpathPrefix + sPF.sEntityContext);
					// With a grid scope, the path is made relative by stripping the base path plus
					// one separator character.
					sVarName = sVarName.Substring(basePath.Length + 1);
				}
				else
				{
					// si no existe con el prefixpath trata de buscar en la raiz
					elScope = getScope();
				}

				// trata de acceder al objeto basandose en la ruta del prefixpath
				elValue = BAPropertyUtils.getPropertyForPath(elScope, sVarName);

				// localiza la clave
				elValue = GetLocalizedEntityValueFromXPath(elValue, pathKey);

				return elValue;
			}

			// los otros flujos son render.set y render.doc y render.local
			elValue = GetEMValueXPath(sVarName);

			// localiza la clave
			elValue = GetLocalizedEntityValueFromEM(elValue, pathKey);

			// The render.set, render.doc and render.local flows read the value through the entity
			// manager instead of the scope.
			return elValue;
		}

		#endregion

		#region Combo Renderers

		/// <summary>
		/// Renders an editable favorites combo or the read-only combo value, then passes the markup
		/// to RenderLabelAndControl.
		/// </summary>
		protected virtual void dComboFavorites(Object idRender, SPropertyForm sPF, string sFilterValueCombo)
		{
			//No Filter Attrib do we don't have the filter
			if (IsNull(sPF.sFilterAttrib))
				sPF.sFilterAttrib = sFilterValueCombo = string.Empty;

			//We don't have related entity we have to generate an error
			if (IsEmpty(sPF.idEntRelated))
			{
				throw new ApplicationException(string.Format( CResourceManager.RM.GetString("ComboNoRelatedEntity"), sPF.idRender));
			}

			// manage decimals rendered as ints
			fixForOldDangerousCombos(ref sPF);

			// GetAttId receives sPF by reference and returns the current value; null means nothing
			// is selected.
			object oValue = GetAttId(ref sPF);
			StringBuilder sbBuild = new StringBuilder();
			// Nothing is rendered when DisplayValue returns false.
			if (DisplayValue(sPF))
			{
				if (sPF.isEditable)
				{
					CEntity oRelEntity;
					string attXpath = "";

					//Get the external entity
					if (!(IsEmpty(sPF.sNamePrefix)
						  || sPF.sNamePrefix.Length < 2)
						  && sPF.sNamePrefix.Substring(0, 2) == MagicFormDefs.pfxEntity)
					{
						// When the name prefix starts with MagicFormDefs.pfxEntity, those two
						// characters are dropped and the combo's entity is the RelatedEntity of
						// the attribute at that path.
						attXpath = BACEntityManagerUtil.convertXPathToMetadata(
							BAUtil.BuildXPath(CleanPath(sXpathPrefix + sPF.sNamePrefix.Substring(2) + sPF.sName)));
						oRelEntity = GetEMAttXPath(attXpath).RelatedEntity;
					}
					else
					{
						attXpath = BACEntityManagerUtil.convertXPathToMetadata(
							BAUtil.BuildXPath(CleanPath(sXpathPrefix + sPF.sNamePrefix + sPF.sName)));
						// Otherwise the path resolves to the entity itself, and without scope the
						// old-value script is appended for the field.
						oRelEntity = GetEMEntityXPath(attXpath);

						if (!GetScopeEnabled())
						{
							sbBuild.Append(AppendOVScript(sPF.sNamePrefix + sPF.sName,
													IsNull(oValue) ? "" : oValue.ToString(),
													RenderType.Combo));
						}
					}

					// Uses the chosen display attribute's Source when the related entity has it,
					// else the entity's DisplayAttrib name.
					string sDisplayColumn = (!IsNull(sPF.idDisplayAttrib)
						&& oRelEntity.AttributesID.Contains(sPF.idDisplayAttrib)
								?
						oRelEntity.AttributesID[sPF.idDisplayAttrib].Source
						:
						oRelEntity.DisplayAttrib);

					// Stays empty when there is no usable order attribute.
					string sOrderColumn = (!IsNull(sPF.idOrderByAttrib)
						&& oRelEntity.AttributesID.Contains(sPF.idOrderByAttrib)
							? oRelEntity.AttributesID[sPF.idOrderByAttrib].Source
							: string.Empty);

					if (!(IsNull(oValue)))
					{
						// Every render with a value saves that value as a favorite for the current
						// user and render.
						m_PageContext.oBLEntity.SaveFavoriteForUser(m_oUser.idUser, sPF.idRender,
							oRelEntity.Id, oValue.ToString());
					}

					string sHandlerChange = "";

					if (sPF.iSubmitOnChange == 1)
					{
						sHandlerChange = string.Concat(" onChange=\"BASubmitOnChance(", sPF.idRender, ");\" ");
					}

					// A missing scope is sent as id 0.
					long idScope = (this.getScope() == null ? 0 : this.getScope().Id);

					// The modal picker page gets the table, display field, value field, order,
					// render, entity and scope ids through the query string.
					string favComboURL = string.Format("../../App/ListaDetalle/Forms/FrameCache.aspx?sDisplay={0}&sName={1}&sTable={2}&sField={3}&sValueField={4}&sOrderBy={5}&idRender={6}&idEntity={7}&idScope={8}",
						sPF.sDisplayName,
						sPF.sNamePrefix + sPF.sName,
						oRelEntity.Source,
						sDisplayColumn,
						oRelEntity.SurrogateKey,
						sOrderColumn,
						idRender,
						oRelEntity.Id,
						idScope
					);

					// The first table of the favorites data is used. Its column 0 is display text
					// and column 1 is the value, as the loop below reads them.
					DataTable oDataTable = this.m_oItem.GetFavoritesComboData(oRelEntity.Source,
							sDisplayColumn, oRelEntity.SurrogateKey, m_oUser.idUser,
							oRelEntity.Id, Convert.ToInt32(sPF.idRender)).Tables[0];

					// localize if list
					if (oRelEntity.Type == EntityType.BA_LIST_SINGLE_ENTITY)
					{
						// Localization maps the display attribute id to its column name.
						Hashtable htAttrib = new Hashtable();
						int idDisplayAttrib = (!IsNull(sPF.idDisplayAttrib)
							&& oRelEntity.AttributesID.Contains(sPF.idDisplayAttrib)) ? 
							oRelEntity.AttributesID[sPF.idDisplayAttrib].Id
							: oRelEntity.Attributes[oRelEntity.DisplayAttrib].Id;
						htAttrib.Add(idDisplayAttrib, sDisplayColumn);
						oDataTable = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.LocalizeEntityDataTable(oDataTable, htAttrib, oRelEntity.SurrogateKey, false);
					}

					SetFirstFocableRender(
						sPF.sNamePrefix + sPF.sName,
						sPF.idRender
						);

					// The select opens with an empty-value placeholder option so that no value can
					// be chosen.
					sbBuild.AppendFormat("<SELECT name={0} {1} {2} {3}><option"
						+ " value=\"\">--------------------",
						sPF.sNamePrefix + sPF.sName,
						GetJSHelpCtrl(sPF),
						GetJSPropChangeCtrl(sPF),
						sHandlerChange);

					foreach (DataRow dr in oDataTable.Rows)
					{
						// Selection is decided by comparing the string forms of column 1 and
						// oValue.
						string sSelected = (!IsNull(oValue) && dr[1].ToString() == oValue.ToString()) ? " selected " : " ";
						sbBuild.Append("<option");
						sbBuild.Append(sSelected);
						sbBuild.Append("value=\"");
						// The value is attribute-encoded and the text HTML-encoded before being
						// written into the option.
						sbBuild.Append(System.Web.HttpUtility.HtmlAttributeEncode(dr[1].ToString()));
						sbBuild.Append("\">");
						sbBuild.Append(System.Web.HttpUtility.HtmlEncode(dr[0].ToString()));

					}
					sbBuild.Append("</SELECT>\r");
					sbBuild.Append("<INPUT id=FavCombo" + sPF.sNamePrefix + sPF.sName
						+ "  TYPE=BUTTON value=... LANGUAGE=javascript onclick=\"return FavCombo"
						+ sPF.sNamePrefix + sPF.sName + "_onclick();\">\r");

					sbBuild.Append("<SCRIPT >\r");
					// The callback adds the picked option unless it is already there, then selects
					// index i. Example: with 3 options and no match the loop leaves i at 3, and
					// after add the new option is at index 3.
					sbBuild.Append("function FavCombo" + sPF.sNamePrefix + sPF.sName + "CallBack_onclick(oOption) {\r");
					sbBuild.Append("\tvar bAlreadyInCombo = false; \r");
					sbBuild.Append("\t\t\tif (oOption != null && oOption.text != '') {\r");
					sbBuild.Append("\t\t\t\tfor(i=0; i<frm." + sPF.sNamePrefix + sPF.sName + ".options.length; i++) {\r");
					sbBuild.Append("\t\t\t\t\tif (frm." + sPF.sNamePrefix + sPF.sName + ".options[i].value == oOption.value) { \r");
					sbBuild.Append("\t\t\t\t\t\tbAlreadyInCombo = true; \r");
					sbBuild.Append("\t\t\t\t\t\tbreak;\r");
					sbBuild.Append("\t\t\t\t\t}\r");
					sbBuild.Append("\t\t\t\t}\r");

					sbBuild.Append("\t\t\t\tif (!bAlreadyInCombo) { \r");
					sbBuild.Append("\t\t\t\t\tfrm." + sPF.sNamePrefix + sPF.sName + ".options.add(oOption);\r");
					sbBuild.Append("\t\t\t\t\tfrm." + sPF.sNamePrefix + sPF.sName + ".selectedIndex = i; \r");
					sbBuild.Append("\t\t\t\t} else {\r");
					sbBuild.Append("\t\t\t\t\tfrm." + sPF.sNamePrefix + sPF.sName + ".selectedIndex = i; \r");
					sbBuild.Append("\t\t\t\t} \r");
					if (sPF.iSubmitOnChange == 1)
					{
						sbBuild.Append("\t\t\t\t" +
						"\tBASubmitOnChance(" + sPF.idRender + ");");
					}

					sbBuild.Append("\t\t\t}\r");


					// After picking, focus moves to the first text or textarea field after the
					// FavCombo button. If there is none, it goes to the first text field, or to
					// element 0 when none was found.
					sbBuild.Append("    var foundElement = 0;\r");
					sbBuild.Append("    var focused = 0;\r");
					sbBuild.Append("    var foundFirstElement = 0;\r");
					sbBuild.Append("    var firstIndex = 0;\r");

					sbBuild.Append("    for(i=0;i<document.forms[0].elements.length;i++)\r");
					sbBuild.Append("    {\r");
					sbBuild.Append("        if(frm.elements[i].type == \"text\" || frm.elements[i].type == \"textarea\")\r");
					sbBuild.Append("        {\r");
					sbBuild.Append("            if(foundFirstElement == 0)\r");
					sbBuild.Append("            {\r");
					sbBuild.Append("                firstIndex = i;\r");
					sbBuild.Append("                foundFirstElement = 1;\r");
					sbBuild.Append("            }\r");
					sbBuild.Append("            if(foundElement == 1)\r");
					sbBuild.Append("            {\r");
					sbBuild.Append("                frm.elements[i].focus();\r");
					sbBuild.Append("                focused = 1;\r");
					sbBuild.Append("                break;\r");
					sbBuild.Append("            }\r");
					sbBuild.Append("        }\r");

					sbBuild.Append("        if(frm.elements[i].id == \"FavCombo" + sPF.sNamePrefix + sPF.sName + "\")\r");
					sbBuild.Append("        {\r");
					sbBuild.Append("            foundElement = 1;\r");
					sbBuild.Append("        }\r");
					sbBuild.Append("    }\r");

					sbBuild.Append("    if(focused == 0)\r");
					sbBuild.Append("        frm.elements[firstIndex].focus();\r");

					sbBuild.Append("}\r");
					// The click handler passes a new OPTION element and the filter to the modal
					// window through BAWindowParam, then opens the picker at 600 by 400 with the
					// callback above.
					sbBuild.Append("function FavCombo" + sPF.sNamePrefix + sPF.sName + "_onclick() {\r");
					sbBuild.Append("\tBAWindowParam = new Array();\r");
					sbBuild.Append("\tBAWindowParam.push(document.createElement(\"OPTION\"));\r");
					// Single quotes are escaped so the filter fits inside the JavaScript string
					// literal.
					sbBuild.Append("\tBAWindowParam.push('" + sFilterValueCombo.Replace("'", "\\'") + "');\r");
					sbBuild.Append("\tShowBAWindowModal(\"Prirenor\",600,400,\"" + favComboURL + "\",FavCombo"
						+ sPF.sNamePrefix + sPF.sName + "CallBack_onclick);");
					sbBuild.Append("}\r");
					sbBuild.Append("</SCRIPT>\r");
				}
				else
				{
					// A non-editable combo shows only the resolved value text.
					sbBuild.Append(GetComboValue(sPF, oValue));
				}
				RenderLabelAndControl(sPF, sbBuild, oValue);
			}
		}

		/// <summary>
		/// Gets the index of additional attribute display.
		/// </summary>
		/// <param name="sPF">The s pf.</param>
		/// <param name="dtData">The dt data.</param>
		/// <returns>The column index of the additional display attribute, or -1 when not found.</returns>
		protected virtual int GetAdditionalAttribDisplayIndex(SPropertyForm sPF, DataTable dtData)
		{
			// Stays -1 when there is no additional display attribute or no column matches it.
			int idUnvarIndex = -1;
			if (sPF.RenderEx.Contains("idAdditionalDisplayAttrib"))
			{
				// Resolves the attribute name by id on the related entity, then finds its column
				// case-insensitively; the first match wins.
				string sName = GetEntityInstance(Convert.ToInt32(sPF.idEntRelated), null)
					.AttributesID[Convert.ToInt32(sPF.RenderEx["idAdditionalDisplayAttrib"])].Name;
				
				foreach (DataColumn dcColumn in dtData.Columns)
				{
					if (string.Compare(dcColumn.ColumnName, sName, true) == 0)
					{
						idUnvarIndex = dtData.Columns.IndexOf(dcColumn);
						break;
					}
				}
			}
			return idUnvarIndex;
		}

		#endregion Combo renderers
	}

}
