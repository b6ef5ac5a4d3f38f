/*
 * Localizes a query result DataSet for the current UI culture when any languages are enabled.
 * Column captions go into an extended property instead of renaming columns, values coming from
 * related entities are swapped for their translations, and for a parameter-type root entity each
 * row's display value is translated by its surrogate key. A culture marker on the DataSet makes
 * this happen once per DataSet.
 */
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Web.Interfaces.PAL;
using System;
using System.Data;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Interfaces.Entities;
using PrireNor.EntityManager;
using PrireNor.Resources;
using PrireNor.Web.Interfaces.PAL.Model;
using PrireNor.Web.Interfaces.QueryEngine.Model;

namespace PrireNor.WFES.Query
{
   internal class EntityResultsManager
   {
       /// <summary>
       /// Localizes a DataSet column names
       /// </summary>
       /// <param name="dsCase">DataSet containing a bunch of cases</param>
       /// <param name="WIQuery">User query</param>
       protected void LocalizeDataSet(DataSet dsCase, CBaseQuery WIQuery)
       {
           // With zero enabled languages nothing is done and the DataSet is left unmarked.
           var languages = new CLanguageManager().GetEnabledLanguages();

           // Localize only if multilanguage is enabled
           if (languages.Count > 0)
           {
               IResourceCatalog localizer = GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service;
				// Localize columns if needed
				if (dsCase.ExtendedProperties["culture"] == null)
				{
					// The culture is stamped before any work, so a later call on the same DataSet
					// skips localization entirely, even under another culture.
					dsCase.ExtendedProperties["culture"] = System.Globalization.CultureInfo.CurrentUICulture.Name;
					var casesDataTable = dsCase.Tables["CASETABLE"];
					// Use the Query to get localized names for columns
					if (WIQuery.EntityParams != null && WIQuery.EntityParams.Count > 0)
					{
						var rootEntity = CEntityManager.GetEntity(WIQuery.IdRootEntity);

						// Apply language to columns return
						foreach (CQueryParam queryParam in WIQuery.EntityParams.Values)
						{
							// The root entity's surrogate key column is skipped; the comparison
							// ignores case.
							if (!queryParam.AttributePath.Equals(Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IBACEntityManagerUtilServices>.Service.GetEntitySurrogateKey(WIQuery.IdRootEntity), System.StringComparison.OrdinalIgnoreCase))
							{
								var queryAttribute = queryParam.GetQueryAttribute(WIQuery.IdRootEntity);
								// Check if the attribute exists on the results
								if (queryAttribute != null && casesDataTable.Columns.Contains(queryAttribute.DisplayName))
								{
									// The column keeps its name, so later lookups by display name
									// in this method still find it; the translated caption is
									// stored as an extended property.
									casesDataTable.Columns[queryAttribute.DisplayName].ExtendedProperties[QueryConsts.LocalizedColumnNameProperty] = localizer.GetStringMetadata(PrireNor.Defs.eMetadataType.ATTRIB, "attribDisplayName", queryAttribute.Id, queryAttribute.DisplayName);
									if (queryAttribute != null && queryAttribute.RelatedEntity != null)
									{
										var displayEntity = (CEntity)queryAttribute.RelatedEntity;
										// Each instance of the related entity is matched against
										// result values by its display text; in the filter, single
										// quotes are doubled, so O'Brien becomes 'O''Brien'.
										foreach (DataRow internalRow in displayEntity.GetDataTable("*", false).Rows)
										{
											if (!String.IsNullOrEmpty(displayEntity.DisplayAttrib))
											{
												var displayRows = casesDataTable.Select(
												   String.Format("[{0}]='{1}'", queryAttribute.DisplayName, internalRow[displayEntity.DisplayAttrib].ToString().Replace("'", "''")),
												   "[" + queryAttribute.DisplayName + "] ASC");
												if (displayRows != null && displayRows.Length > 0)
												{
													// One translation is looked up per instance, keyed
													// by the display attribute id and the instance
													// surrogate key, and written to every matching row.
													var newValue = localizer.GetStringEntity(displayEntity.Attributes[displayEntity.DisplayAttrib].Id, internalRow[displayEntity.SurrogateKey], displayRows[0][queryAttribute.DisplayName].ToString());
													foreach (DataRow row in displayRows)
													{
														row[queryAttribute.DisplayName] = newValue;
													}
												}
												
											}
										}
									}
									
								}
							}
						}

						// For a parameter-type root entity the rows themselves are instances of
						// it, so each row's display value is translated.
						if (rootEntity.Type == EntityType.Parameter)
						{
							var attrib = rootEntity.Attributes[rootEntity.DisplayAttrib];

							//Get name of columns on Dataset, If column not exixst, does not localize.
							//If not do this, an exception error is generated, since the query is performed from secondary data source is Project

							foreach (DataRow row in casesDataTable.Rows)
							{
								// Each column name is tried as the bare attribute, then prefixed
								// by the entity name, then the query parameter's alias; e.g.
								// entity Country with display attribute Name tries Name, then
								// Country_Name.
								var nameDisplayAttrbit = string.Empty;
								// A row is changed only when both the display and surrogate key
								// columns were found.
								var nameSurrogateKey = string.Empty;

								//Get name displayAttrib column
								if (casesDataTable.Columns.Contains(rootEntity.DisplayAttrib))
									nameDisplayAttrbit = rootEntity.DisplayAttrib;
								else
									if (casesDataTable.Columns.Contains($"{rootEntity.Name}_{rootEntity.DisplayAttrib}"))
									nameDisplayAttrbit = $"{rootEntity.Name}_{rootEntity.DisplayAttrib}";
								else
									if (WIQuery.EntityParams.Contains(rootEntity.DisplayAttrib))
									nameDisplayAttrbit = WIQuery.EntityParams[rootEntity.DisplayAttrib].DisplayAttribAlias;

								//Get name SurrogateKey column
								if (casesDataTable.Columns.Contains(rootEntity.SurrogateKey))
									nameSurrogateKey = rootEntity.SurrogateKey;
								else
									if (casesDataTable.Columns.Contains($"{rootEntity.Name}_{rootEntity.SurrogateKey}"))
									nameSurrogateKey = $"{rootEntity.Name}_{rootEntity.SurrogateKey}";
								else
									if (WIQuery.EntityParams.Contains(rootEntity.SurrogateKey))
									nameSurrogateKey = WIQuery.EntityParams[rootEntity.SurrogateKey].DisplayAttribAlias;

								//Localize column on result Dataset
								if (nameDisplayAttrbit.Length > 0 && nameSurrogateKey.Length > 0)
									row[nameDisplayAttrbit] = localizer.GetStringEntity(attrib.Id, row[nameSurrogateKey], row[nameDisplayAttrbit].ToString());

							}
						}
					}
				}
           }
       }
   }
}
