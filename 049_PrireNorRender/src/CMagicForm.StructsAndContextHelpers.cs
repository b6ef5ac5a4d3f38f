using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Collections.Generic;
using System.Collections.Specialized;

using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.Util;
using PrireNor.Authentication;
using PrireNor.BL.Item;
using PrireNor.BL.User;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager.Persistence;
using PrireNor.Log;
using PrireNor.Render.Util;
using PrireNor.WFES;
using PrireNor.Rules;

using Prirenor.UtilCommon;
using Prirenor.DA.Defs;
using Prirenor.Settings;

using PrireNor.Util;
using PrireNor.Log.Extended;
using Prirenor.Interfaces.Entities;
using HttpContext = System.Web.HttpContext;
using System.Linq;
using Prirenor.Injection;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.WFES;
using System.Data.SqlClient;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render
{
	/// <summary>
	/// This class is one par of the magic forms architecture. Its work is very easy you receive 
	/// information about the render information, create the html code and write this information
	/// in the client browser. This routine can be overriden in order to create some operations
	/// before write to the client's browser.
	/// </summary>
    public partial class CMagicForm : IMagicForm, IDisposable
	{
		#region Protected structs

		protected struct EntRelated
		{
			public string sJoinAttrib;
			public string sEntRelatedAttrib;
			public object oEntRelatedKeyVal;
			public int idJoinAttrib;
			public int idEntRelated;
			public int idEntRelatedAttrib;
			public string sAllKey;
			public string sField;
			public object oFieldValue;
		}

		protected struct EntityInf
		{
			public string sEntity;
			public object idSurrogateKey;
			public string sKey;
		}

		protected struct FactInf
		{
			public string sFactName;
			public object idRightEntKey;
		}

		/// <summary>
		/// This struct should contain the relation information between an attribute and an entity
        /// to allow to reach an attribute of the entity
		/// </summary>
		public struct JoinGridFieldInfo
		{
			public SPropertyForm sPF;
			public System.Data.DataRow drPD;
		}

		/// <summary>
		/// Contains multiple parameters to use when rendering a JoinGrid.
		/// </summary>
		public struct JoinGridParam
		{
			/// <summary>
			/// Render identifier.
			/// </summary>
			public int idRender;
			/// <summary>
			/// From fact to build rows.
			/// </summary>
			public CFact oFact;
			/// <summary>
			/// Entity on the left part of the fact (From).
			/// </summary>
			public CEntity oLeftEntity;
			/// <summary>
			/// Entity on the right part of the fact (To).
			/// </summary>
			public CEntity oRightEntity;
			/// <summary>
			/// Datatable containing the grid configuration.
			/// </summary>
			public DataTable dtMultipleMultiple;
			/// <summary>
			/// Editing form.
			/// </summary>
			public int idEditForm;
			/// <summary>
			/// Adding form.
			/// </summary>
			public int idAddForm;
			/// <summary>
			/// Allow deletion in the grid.
			/// </summary>
			public bool bAllowDelete;
			/// <summary>
			/// Contains the info about the jointgrid to be rendered.
			/// </summary>
			public SPropertyForm sPFJoinGrid;
			/// <summary>
			/// Entity context related to the JoinGrid.
			/// </summary>
			public string sEntityContext;
			/// <summary>
			/// The whole grid is read-only. Do not load adding/editing form.
			/// </summary>
			public bool bReadOnlyFields;
			/// <summary>
			/// The grid fields are readonly, but the grid allows editing them.
			/// </summary>
			public bool bReadOnlyEdition;
		}

		protected struct PropertyTab
		{
			public int idRenderTab;

			public string srdrTabDisplayName;

			public string srdrTabDisplayOrder;

			public bool prirenorTab;

		}


		#endregion

		protected DataView GetComboDataTableUsingXPath(SPropertyForm sPF, string sFilter, object oValue, ref string sDisplayColumn, ref EDataType DisplayAttribType, ref EDataType AdditionalDisplayAttribType)
		{
			Hashtable htIdColumnToAttribName = new Hashtable();
			ArrayList localXPathAttribs = new ArrayList();

			//Parse the correct entity
			CEntity oEntity = CEntityManager.GetEntity(Convert.ToInt32(sPF.idEntRelated));
			CEntity entityXpath = oEntity;

			bool bDeep = true;


			//First, create the DataTable.
			DataTable dt = new DataTable();


			Hashtable existingXPathAttribs = new Hashtable();

			dt.Columns.Add("id");
			existingXPathAttribs.Add("id", "id");

			string sList = string.Empty;

			//Check if display attribute is null, if so, get the first attribute
			if (IsNull(sPF.idDisplayAttrib))
			{
				//Add display attribute column to DataTable
				sList = oEntity.DisplayAttrib;
				if (sList == string.Empty) throw new Exception(string.Format("Entity '{0}' is being used in a combo, and does not have display attrib. Unable to display the form", oEntity.Name));

				existingXPathAttribs.Add(sList, sList);

				CAttribute oAttribute = oEntity.Attributes[sList];
				dt.Columns.Add(sList, oAttribute.PlatformType);

				htIdColumnToAttribName.Add(oAttribute.Id, sList);
				localXPathAttribs.Add(sList);
				DisplayAttribType = oEntity.Attributes[sList].Type;


				if (sPF.RenderEx.ContainsKey("idAdditionalDisplayAttrib"))
				{
					//Add second display attribute to DataTable
					oAttribute = oEntity.AttributesID[Convert.ToInt32(sPF.RenderEx["idAdditionalDisplayAttrib"])];
					sList += ",";
					sList += oAttribute.Name;
					if (!existingXPathAttribs.ContainsKey(oAttribute.Name))
					{
						existingXPathAttribs.Add(oAttribute.Name, oAttribute.Name);
						dt.Columns.Add(oAttribute.Name, oAttribute.PlatformType);
						AdditionalDisplayAttribType = oAttribute.Type;
						htIdColumnToAttribName.Add(oAttribute.Id, oAttribute.Name);
						localXPathAttribs.Add(oAttribute.Name);
					}

				}

				//Set Display Column by checking if display attribute is a manual navigator list or not
				sDisplayColumn = oEntity.DisplayAttrib;
				if (sDisplayColumn != string.Empty)
				{
					sDisplayColumn = oEntity.Attributes[sDisplayColumn].Source;
				}
			}
			else
			{
				//If idDispalyAttrib is 0, then use first attribute
				if (Convert.ToInt32(sPF.idDisplayAttrib) == 0)
				{
					IEnumerator attributeEnumerator = (oEntity.Attributes as Hashtable).Values.GetEnumerator();
					attributeEnumerator.MoveNext();
					sDisplayColumn = ((CAttribute)attributeEnumerator.Current).Name;

					existingXPathAttribs.Add(sDisplayColumn, sDisplayColumn);
				}
				else
				{
					//Display attribute is already set, load it in the dataset            
					CAttribute oAttribute = oEntity.AttributesID[Convert.ToInt32(sPF.idDisplayAttrib)];

					//Load attribute from a related entity (join)
					if (oAttribute.IdRelatedEntity > 0)
					{
						CEntity oRelatedEntity = CEntityManager.GetEntity(oAttribute.IdRelatedEntity);
						sDisplayColumn = oRelatedEntity.DisplayAttrib;
						if (bDeep)
						{
							existingXPathAttribs.Add(sDisplayColumn, oAttribute.Name + "." + sDisplayColumn);
						}
						else
						{
							existingXPathAttribs.Add(sDisplayColumn, sDisplayColumn);
						}

						dt.Columns.Add(sDisplayColumn, oRelatedEntity.Attributes[oRelatedEntity.DisplayAttrib].PlatformType);

						htIdColumnToAttribName.Add(oRelatedEntity.Attributes[oRelatedEntity.DisplayAttrib].Id, sDisplayColumn);
						localXPathAttribs.Add(sDisplayColumn);

					}
					else
					{
						//Load attribute
						sList = oEntity.AttributesID[Convert.ToInt32(sPF.idDisplayAttrib)].Name;
						dt.Columns.Add(sList, oEntity.AttributesID[Convert.ToInt32(sPF.idDisplayAttrib)].PlatformType);

						htIdColumnToAttribName.Add(oEntity.AttributesID[Convert.ToInt32(sPF.idDisplayAttrib)].Id, sList);
						localXPathAttribs.Add(sList);

						existingXPathAttribs.Add(sList, sList);

						DisplayAttribType = oEntity.Attributes[sList].Type;
						if (sPF.RenderEx.ContainsKey("idAdditionalDisplayAttrib"))
						{
							CAttribute oAttribute2 = oEntity.AttributesID[Convert.ToInt32(sPF.RenderEx["idAdditionalDisplayAttrib"])];
							sList += ",";
							sList += oAttribute2.Name;
							dt.Columns.Add(oAttribute2.Name, oAttribute2.PlatformType);
							htIdColumnToAttribName.Add(oAttribute2.Id, oAttribute2.Name);
							localXPathAttribs.Add(oAttribute2.Name);
							
							existingXPathAttribs.Add(oAttribute2.Name, oAttribute2.Name);
							AdditionalDisplayAttribType = oAttribute2.Type;
						}

						sDisplayColumn = oEntity.AttributesID[Convert.ToInt32(sPF.idDisplayAttrib)].Name;

					}
				}
			}


			if (!IsNull(sPF.idOrderByAttrib))
			{
				//Workitem filter attributes
				string sAttribute = oEntity.AttributesID[sPF.idOrderByAttrib].Name;
                
		
				//Check if the attribute is already loaded
				if (string.Compare(sList, sAttribute, true) != 0 && !dt.Columns.Contains(sAttribute))
				{
					dt.Columns.Add(sAttribute, oEntity.AttributesID[sPF.idOrderByAttrib].PlatformType);
					htIdColumnToAttribName.Add(oEntity.AttributesID[sPF.idOrderByAttrib].Id, sAttribute);
					localXPathAttribs.Add(sAttribute);
					existingXPathAttribs.Add(sAttribute, sAttribute);
				}
			}

			//Load data 
			ArrayList c_entities = CHelper.GetValueAsCollection(PersistenceManagerFactory.getPersistenceManager(getScope()).getEntities(entityXpath.Name, sFilter));

            
			if (entityXpath.Type == Prirenor.Interfaces.Entities.EntityType.entityType_List)
			{
				//Filter by disable
				ArrayList filteredEntities = new ArrayList();
				foreach (BaseEntity _entity in c_entities)
				{
					object disabled = _entity.Disabled;
					if (disabled != null)
					{
						if (!(bool)disabled)
						{
							filteredEntities.Add(_entity);
						}

					}
					else
					{
						filteredEntities.Add(_entity);
					}
				}
				c_entities = filteredEntities;
			}


			if ((!IsNull(oValue)) && entityXpath.Type == Prirenor.Interfaces.Entities.EntityType.entityType_List)
			{
				//Ensure the current value is available
				int quant = Convert.ToInt32(oValue);
				bool contains = false;

				foreach (var value in c_entities)
				{
					if (((BaseEntity)value).getId() == quant)
					{
						contains = true;
						break;
					}
				}

				if (!contains)
				{
					BaseEntity refValue = (BaseEntity)PersistenceManagerFactory.getPersistenceManager(getScope()).find("PrireNor.EntityManager.Entities." + oEntity.Name, quant);
					object disabled = refValue.Disabled;

					if (disabled != null && (bool)disabled)
					{
						//The value is in the datasource but it cannot be loaded, it means that it is a disabled value
						c_entities.Add(refValue);
					}
				}
			}

			if (c_entities != null)
			{
				foreach (BaseEntity o in c_entities)
				{
					DataRow dr = dt.NewRow();
					foreach (DataColumn oColumn in dt.Columns)
					{
						object value = BAPropertyUtils.getPropertyXPath(o, (string)existingXPathAttribs[oColumn.ColumnName]);

						if (value is BaseEntity)
						{
							object idValue = ((BaseEntity)value).getId();
							dr[oColumn.ColumnName] = idValue;
						}
						else if (value is ArrayList)
						{

							//Concatenate array values
							string sConcat = "";
							ArrayList localValues = (ArrayList)value;
							for (int i = 0; i < localValues.Count; i++)
							{
								object localValue = localValues[i];
								if (sConcat.Length > 0)
								{
									sConcat += ",";
								}

								//Fill Grid Component
								if (localValue is FileUploadRecord)
								{

									sConcat += ((FileUploadRecord)localValue).getFileName();
								}



							}
							dr[oColumn.ColumnName] = sConcat;
						}
						else
						{
							dr[oColumn.ColumnName] = value == null ? DBNull.Value : value;
						}
					}
					dt.Rows.Add(dr);
				}
			}

			// Localize if the datatable columns are entity names 

			if (htIdColumnToAttribName.Count > 0 && entityXpath.Type == Prirenor.Interfaces.Entities.EntityType.entityType_List)
			{

				var resourceService = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service;
				if (dt.Rows.Count > 0 && dt.Columns.Contains("id") &&
					(CEntityManager.GetEntity(Convert.ToInt32(sPF.idEntRelated)).AttributesID as Hashtable).Contains(sPF.idDisplayAttrib) &&
					CEntityManager.GetEntity(Convert.ToInt32(sPF.idEntRelated)).AttributesID[sPF.idDisplayAttrib].RelatedEntity != null)
				{
					DataTable dtLocalize = dt.Copy();
					foreach (DataRow dr in dtLocalize.Rows)
					{
						dr["id"] = CHelper.getAttrib(oEntity.Name, dr["id"], oEntity.AttributesID[sPF.idDisplayAttrib].Name);
					}

					dtLocalize = resourceService.LocalizeEntityDataTable(dtLocalize, htIdColumnToAttribName, "id", false);


					//Copy
					for (int i = 0; i < dtLocalize.Rows.Count; i++)
					{
						for (int j = 0; j < dtLocalize.Columns.Count; j++)
						{
							if (dtLocalize.Columns[j].ColumnName != "id")
							{
								dt.Rows[i][j] = dtLocalize.Rows[i][j];
							}
						}
					}

				}
				else
				{
					dt = resourceService.LocalizeEntityDataTable(dt, htIdColumnToAttribName, "id", false);
				}
			}
			else if (dt.Columns.Contains(oEntity.DisplayAttrib) && UtilServer.GetEMetadataType(oEntity.Name) != string.Empty)
			{
				//Localize column with metadata
				dt = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.LocalizeDataTableColumn(dt, (eMetadataType)Enum.Parse(typeof(eMetadataType), oEntity.Name, true), oEntity.DisplayAttrib, "id", oEntity.DisplayAttrib, true);
			}

			//Create Dataview for Combo            
			DataView dvCombo = dt.DefaultView;
			if (!IsEmpty(sPF.idOrderByAttrib))
				dvCombo.Sort = oEntity.AttributesID[Convert.ToInt32(sPF.idOrderByAttrib)].Name;

			return dvCombo;


		}

		protected virtual string GetAttPreset(ref SPropertyForm sPF)
		{
			EDataType oType = EDataType.Int;
			string xpath = sXpathPrefix + sPF.sNamePrefix + sPF.sName;
			if (xpath.ToUpper().StartsWith("FROM__"))
				xpath = xpath.Substring(6);
			if (xpath.ToUpper().StartsWith("TO__"))
				xpath = xpath.Substring(4);
			if (IsEmpty(sPF.idEntRelated))
			{
				oType = GetAttType(xpath);
			}
			else
			{
				//xpath base filter                
				string resPath = BACEntityManagerUtil.convertXPathToMetadata(BAUtil.BuildXPath(xpath));

				string baseResPathAtt = "";

				//Extract base filter xpath
				var entityParent = oEntity;
				if (resPath.IndexOf(".") > -1)
				{
					baseResPathAtt = resPath.Substring(0, resPath.IndexOf("."));
					//Verify it's existence inside the attributes list.                    
					if (!(entityParent.Attributes as Hashtable).ContainsKey(baseResPathAtt))
					{
						//Check if it's a scoperoot with attribute.
						if (GetScopeEnabled())
						{
							IScopeItemDefinition def = m_Scope.getItemDefinition(baseResPathAtt);
							if (def.getItemType() == 1)
							{
								entityParent = CEntityManager.GetEntity(def.getEntityName());
								resPath = resPath.Substring(resPath.IndexOf(".") + 1);
								baseResPathAtt = "";
							}
							else
							{
								throw new AttributeMetaDataException("The attribute xpath does not lead to an entity path.");
							}
						}
						else
						{
							throw new AttributeMetaDataException("The Attribute " + resPath + " was not found.");
						}
					}
				}

				CEntity oEnt = BACEntityManagerUtil.GetEMEntityXPath(entityParent, resPath);
				int xpathRelatedEntityId = Convert.ToInt32(sPF.idEntRelated);

				if (xpathRelatedEntityId != oEnt.Id && xpathRelatedEntityId > 0)
				{
					oEnt = CEntityManager.GetEntity(Convert.ToInt32(sPF.idEntRelated));
				}


				if (!IsEmpty(sPF.idDisplayAttrib))
				{
					//Display attribute is set
					oType = oEnt.AttributesID[(int)sPF.idDisplayAttrib].Type;
				}
				else
				{
					//Display attribute needs to be taken from entity, first checking if Entity has a display attribute
					if (oEnt != null && (oEnt.Attributes as Hashtable).Contains(oEnt.DisplayAttrib))
					{
						oType = oEnt.Attributes[oEnt.DisplayAttrib].Type;
					}
				}

			}

			string sGridPreset = string.Empty;
			//Aqui van los tipos para dentro del grid.
			switch (oType)
			{
				case EDataType.BigInt:
					sGridPreset = "bigint";
					sPF.iMaxLength = 20;
					break;

				case EDataType.Int:
					sGridPreset = "int";
					sPF.iMaxLength = 11;
					break;

				case EDataType.SmallInt:
					sGridPreset = "smallint";
					sPF.iMaxLength = 6;
					break;

				case EDataType.TinyInt:
					sGridPreset = "tinyint";
					sPF.iMaxLength = 3;
					break;

				case EDataType.Decimal:
					sGridPreset = "decimal";
					sPF.iMaxLength = 13;
					break;

				case EDataType.Numeric:
					sGridPreset = "numeric";
					sPF.iMaxLength = 13;
					break;

				case EDataType.Float:
					sGridPreset = "float";
					sPF.iMaxLength = 14;
					break;

				case EDataType.Real:
					sGridPreset = "real";
					sPF.iMaxLength = 14;
					break;

				case EDataType.Money:
					sGridPreset = "currency";
					sPF.iMaxLength = 18;
					break;

				default:
					sGridPreset = "number";
					sPF.iMaxLength = 13;
					break;
			}

			return sGridPreset;
		}

		protected void updateCurrentWorkItemAndUserInCache (long idWorkitem, int taskId, int userId)
		{
			CCacheManager.OperationCache.Add("CWI", "CWI", idWorkitem);
			CCacheManager.OperationCache.Add("CTI", "CTI", taskId);
			CCacheManager.OperationCache.Add("CUS", "CUS", userId);
		}

		private void displayTasksSummary(ref bool bDisplayForm)
		{
			if (m_idTask == 0)
			{
				string location = "";
				if (m_pInfo.CurrentWorkItems.Count > 0)
				{
					var workitem = (CWorkItem)m_pInfo.CurrentWorkItems[0];
					string sApplication = workitem.Process.ProcessDefinition.Category.Application.DisplayName;
					sApplication = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.APPLICATION, "appDisplayName", workitem.Process.ProcessDefinition.Category.Application.Id, sApplication);
					location = sApplication + " - ";
				}
				location += ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.WFCLASS, "wfClsDisplayName", m_pInfo.ProcessDefinition.ProcDefClassId, m_pInfo.ProcessDefinition.DisplayName);

				RenderLocation(location, true);
				H.W("");
				dTasks();
				dSubProcesses();
				H.W("");
				m_PageContext.Ballon(PrireNor.Render.Util.CResourceManager.RM.GetString("Activities"), "", "merlin1.gif", 2);
				H.W("");
				bDisplayForm = false;
			}
			else
			{
				foreach (CWorkItem oWi in m_aUserWorkItem)
				{
					if (oWi.Task.Id == m_idTask)
					{

						this.sDescription = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.TASK, "tskDescription", oWi.Task.Id, oWi.Task.Description);
						sHelpText = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.TASK, "tskHelpText", oWi.Task.Id, oWi.Task.HelpText);
						string strLocationTaskSection = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.APPLICATION, "appDisplayName", oWi.Process.ProcessDefinition.Category.Application.Id, oWi.Process.ProcessDefinition.Category.Application.DisplayName) + " - ";
						strLocationTaskSection += ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.WFCLASS, "wfClsDisplayName", m_pInfo.ProcessDefinition.ProcDefClassId, m_pInfo.ProcessDefinition.DisplayName) + " - ";
						strLocationTaskSection += ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.TASK, "tskDisplayName", oWi.Task.Id, oWi.Task.DisplayName);
						if (sHelpText.Length > 0)
						{
							H.RenderFormHelpText(sHelpText);
						}
						RenderLocation(strLocationTaskSection, true);
						H.W("");
						if (!UtilCommons.IsEmpty(sDescription))
						{
							H.W(sDescription);
							H.W("");
						}
					}
				}
			}
		}

		protected virtual void RenderLocation(string location, bool useCurrentCaseList)
		{
			//Do not render the locaiton for JQuery forms. It is handled by the template.
			if (!_isJQuery)
			{
				H.RenderLocation(location, useCurrentCaseList);
			}
		}

		private void SetFirstFocableRender(string sRenderName, int idRender)
		{
			if (m_sFirstFocableRender.Length == 0)
			{
				if (ControlFocus > 0)
				{
					if (ControlFocus == idRender)
					{
						m_sFirstFocableRender = sRenderName;
					}
				}
				else
				{
					m_sFirstFocableRender = sRenderName;
				}
			}
		}


		/// <summary>
		/// Takes the passed SPropertyForm and generates a full XPath (adding currentassignmentxpath and metadataxpath) to be used by a form's renders
		/// as path information.
		/// </summary>
		/// <param name="sPF">SPropertyForm with path information to create the xPath from.</param>
		/// <returns>A valid xPath to be used as the Path of a Property Form.</returns>
		protected string GetSPFXPath(SPropertyForm sPF)
		{
			return sXpathMetadataPrefix + sPF.sNamePrefix + sPF.sName;
		}

		/// <summary>
		/// Obtine el nombre de la forma en proceso para ser mostrado
		/// </summary>
		/// <returns>Nombre a mostrar</returns>
		private string getCurrentForm()
		{
			string szReturnValue = "";
			if (dsCase != null)
				szReturnValue = dsCase.Tables["FORM"].Rows[0]["frmDisplayName"].ToString();
			return szReturnValue;
		}

		/// <summary>
		/// Obtine el nombre de la tarea en proceso
		/// </summary>
		/// <returns>Nombre a mostrar</returns>
		private string getCurrentTask()
		{
			string szReturnValue = "";
			if (m_idTask <= 0)
			{//Se está en la creación del caso
				return szReturnValue;
			}
			//Se recupera la instancia de la tarea ya que en la notificación el itemDefinition
			//del atributo no contiene la información de la tarea
			if (m_oItem != null)
			{
				szReturnValue = ((CTaskVO)m_oItem.GetTaskInfo(System.Convert.ToInt32(m_idTask))).Name;
			}
			return szReturnValue;
		}

		/// <summary>
		/// Obtine el nombre del proceso en proceso
		/// </summary>
		/// <returns>Nombre a mostrar</returns>
		private string getCurrentProcess()
		{

			string szReturnValue = "";

			CUser oUser = m_oUser;
			CProcess pInfo = m_oItem.GetProcessInfo(oUser, idCase);
			if (pInfo != null)
				szReturnValue = pInfo.ProcessDefinition.DisplayName;

			return szReturnValue;
		}

		public NameValueCollection getParameters()
		{
			NameValueCollection params1 = null;
			params1 = new NameValueCollection();

			try
			{
				params1["Process"] = getCurrentProcess();
			}
			catch
			{
				params1["Process"] = "N/A";
			}

			try
			{
				params1["Task"] = getCurrentTask();
			}
			catch
			{
				params1["Task"] = "N/A";
			}


			try
			{
				params1["Form"] = getCurrentForm();
			}
			catch
			{
				params1["Form"] = "N/A";
			}

			return params1;
		}


		/// <summary>
		/// Loads the case and the task in process from the operation cache when they are not set.
		/// </summary>
		public void getAditionalInformation()
		{
			//Información completa del caso                     
			if (idCase == -1 || idCase == 0) idCase = UtilCommons.NullToInt(CCacheManager.OperationCache.GetData("CCID", "0"), 0);
			//Cargar tarea en proceso
			if (m_idTask == 0) m_idTask = UtilCommons.NullToInt(CCacheManager.OperationCache.GetData("CTI", "CTI"), 0);
		}

		/// <summary>
		/// helper to escape render name replacing < and > text with entities
		/// </summary>
		private string GetFormattedName(string name)
		{
			return name.Replace("<", "&lt;").Replace(">", "&gt;");
		}

		private string getMatchKeyForRenderJSOperations(string subKey)
		{
			//2014-04-08 First try to find the most complex xPath like __Attachments.AdditionalAttachments.AttachmentDescription
			string matchKey = null;
			if (subKey.Contains("__"))
			{
				subKey = subKey.Replace("__", ".");
			}
			foreach (string key in this.htRenderPaths.Keys)
			{
				if (key.EndsWith(("." + subKey)) || (key == subKey))
				{
					matchKey = key;
					if (this.htRenderPropertyForms.ContainsKey(key) && this.htRenderPropertyForms[key].bHasActionBehavioursOrValidations) return key;
				}
			}
			return matchKey;
		}

		/// <summary>
		/// New helper that compares an subKey like "__Attachments.AdditionaAttachments.AttachmentTypeSelect.AttachmentType.AttachmentTypeID" with
		/// any key/path of a control.  
		/// We know the refRender where the _dictRenderName has a reference in order to keep going up in tree.
		/// </summary>
		private string getMatchKeyForRenderJSOperations(string subKey, SPropertyForm refRender)
		{
			string compleKey = BAUtil.BuildXPath(refRender.sNamePrefix + refRender.sName);
			if (compleKey.EndsWith(("." + subKey)) || compleKey == subKey)
			{
				return compleKey;
			}
			if (subKey.Contains("__"))
			{
				subKey = subKey.Replace("__", ".");
			}

			//1 Search it in the context of Attachments entity and (the subKey complete) would be "AdditionalAttachments.AttachmentTypeSelect.AttachmentType.AttachmentTypeID"
			compleKey = BAUtil.BuildXPath(refRender.sNamePrefix + subKey);
			if (htRenderPaths.ContainsKey(compleKey) && htRenderPropertyForms.ContainsKey(compleKey) && htRenderPropertyForms[compleKey].sEntityContext == refRender.sEntityContext)
			{
				//Found it!! (first try). Exactly inside the refRender context.
				return compleKey;
			}
			//2 Otherwise, search it in all keys.
			foreach (string key in this.htRenderPaths.Keys)
			{
				if (key.EndsWith(("." + subKey)) || key == subKey)
				{
					if (htRenderPropertyForms.ContainsKey(key))
					{
						if (string.IsNullOrEmpty(htRenderPropertyForms[key].sEntityContext) && string.IsNullOrEmpty(refRender.sEntityContext))
						{
							if (htRenderPropertyForms[key].sNamePrefix == refRender.sNamePrefix)
							{
								return key;
							}
						}
						else if (htRenderPropertyForms[key].sEntityContext == refRender.sEntityContext)
						{
							return key;
						}
					}
				}
			}

			//3 Otherwise, search it xPath attribute in all keys. New methodology condition (search ~Attachments__AdditionalAttachments__AttachmentTypeSelect__AttachmentType__AttachmentTypeID for instance or anywhere)
			foreach (string key in this.htRenderPaths.Keys)
			{
				if (key.Contains(subKey) && htRenderPropertyForms.ContainsKey(key) && htRenderPropertyForms[key].sXPath.EndsWith(subKey))
				{
					return key;
				}
			}

			//4 Otherwise search it in all keys.
			foreach (string key in this.htRenderPaths.Keys)
			{
				if (key.Contains(subKey) && htRenderPropertyForms.ContainsKey(key))
				{
					if (key == subKey || key.EndsWith(subKey)) 
					{
						//Confusing between contains info like "AttachedTypeSelect" and AttachedType (even if we analize the key-part) so we must do it.
						return key;
					}
				}
			}

			return null;
		}


		#region virtual methods

        protected virtual bool RuleProfilerEnabled
        {
            get
            {
                string profilerEnabled = CSettingsFactory.Settings["EnableRuleProfiler"];
                if(profilerEnabled != null && profilerEnabled.Equals("1"))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Function to clean the path from any extra characters (e.g. .Net directions)
        /// </summary>
        /// <param name="sPath">Path in string format</param>
        protected virtual string CleanPath(string sPath)
        {
            string cleanpath = sPath;
            string[] delete = new string[] { "NONE", "FROM", "TO", "EXACT", "APPROX" };
            foreach (string sDirection in delete)
            {
                if (sPath.StartsWith(sDirection + "__"))
                {
                    cleanpath = cleanpath.Substring(sDirection.Length + 2);
                }
            }
            return cleanpath;
        }

		#endregion
	}	
}
