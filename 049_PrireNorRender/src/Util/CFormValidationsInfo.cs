using System;
using System.Collections;
using System.Data;
using System.Text.RegularExpressions;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.Util;
using PrireNor.Render.ExceptionManagement;
using PrireNor.Render.Util.DA;
using PrireNor.Rules;
using PrireNor.WFES;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.UtilCommon;

namespace PrireNor.Render.Util
{
	/// <summary>
	/// Class used to have all the information used to perform the form's validations
	/// </summary>
	public class CFormValidationsInfo
	{
		#region Variables

		public int m_idSourceAttrib;
		public int m_idEntity;
		public int m_IdForm;
		private ArrayList m_aGridValidations;
		private ArrayList m_aFormValidationsInfo;
		private string m_sXPath;
		private string m_sVisibleGrids;

		#endregion

		#region Properties

		/// <summary>
		/// xPath attribute
		/// </summary>
		public string XPath
		{
			get
			{
				return m_sXPath;
			}

			set
			{
				m_sXPath = value;
			}
		}

		/// <summary>
		/// Returns the number of grids validations that ths object and its/those children has
		/// </summary>
		public int GridValidationsCounter
		{
			get
			{
				// Sums this form's grid validations with those of every nested form, so a zero
				// here means nothing in the tree needs checking.
				int iCounter = m_aGridValidations.Count;

				foreach(CFormValidationsInfo oValidation in m_aFormValidationsInfo)
				{
					iCounter += oValidation.GridValidationsCounter;
				}

				return iCounter;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Class constructor
		/// </summary>
		/// <param name="idForm">Form's identifier</param>
		/// <param name="idSourceAttrib">Form's source attribute identifier</param>
		/// <param name="visibleGrids">Visible grid list</param>
		/// <param name="xPath">XPath of the form</param>
		public CFormValidationsInfo(int idForm, int idSourceAttrib, string visibleGrids, 
			string xPath)
		{
			this.m_IdForm = idForm;
			this.m_sXPath = xPath;
			this.m_idEntity = -1;
			this.m_idSourceAttrib = idSourceAttrib;
			this.m_aGridValidations = new ArrayList();
			this.m_aFormValidationsInfo = new ArrayList();
			this.m_sVisibleGrids = visibleGrids;
			// Loading runs in the constructor and recurses through the child forms, so building
			// one object reads the whole form tree from the database.
			LoadValidationsInfo();
		}
		/// <summary>
		/// Metodo que busca coincidencias de expresiones regulares de 
		/// subreglas y reemplaza los valores.
		/// </summary>
		/// <param name="oContextEntity">Contexto de la entidad</param>
		/// <param name="oCredential">Credencial para saber como evaluar </param>
		/// <param name="sValidationExpression">expresion que representa la regla</param>
		/// <returns>Devuelve el String reemplazado</returns>
		public static string ReplaceUserRuleValues(CEntity oContextEntity, ICredential oCredential, string sValidationExpression)
		{
			try
			{
				// Matches tokens such as <Rule:Name> or <rule:Name/>; group 1 holds the rule name,
				// which may be empty.
				Regex regEx = new Regex("<[Rr]ule:([_a-zA-Z0-9]*)/?>");
				for (Match match = regEx.Match(sValidationExpression); match.Success; match = match.NextMatch())
				{
					string ruleText = match.Value;
					string szRule = ruleText;
					// Group 1 is the name alone; the full match is kept in ruleText so the whole
					// tag can be replaced.
					szRule = match.Groups[1].Value;
					IRule oRule = CRuleManager.getRule(szRule);
					if (oRule == null)
					{
						throw new System.ApplicationException("Rule:" + szRule + " was not found.");
					}
					object szRuleObject = CRuleEngine.processRule(oRule.Id, oContextEntity.Id, oContextEntity.SurrogateKeyValue, oCredential, false);
					// Replace swaps every copy of the tag at once, so a rule used twice is
					// evaluated once per match but only the first call changes the text.
					sValidationExpression = sValidationExpression.Replace(ruleText, szRuleObject.ToString());
				}
			}
			catch (Exception e)
			{
				// Any failure, including a missing rule, is rethrown with the original error kept
				// as the inner exception.
				throw new System.ApplicationException("Error trying to evaluate the subrule", e);
			}
			return sValidationExpression;
		}

        /// <summary>        
        /// Replace User Rule Values within a Validation Expression.
        /// </summary>
        /// <param name="apiWorkItem">API worktem executing the validation.</param>
        /// <param name="baseEntity">Entity we are currently evaluating</param>
        /// <param name="xPathBase">XPath we are currently working with</param>
        /// <param name="oCredential">Credential to use when evaluating the rule</param>
        /// <param name="sValidationExpression">An expression representing the user rule</param>
        /// <returns>Returns orginal String with the parameters replaced.</returns>
        public static string ReplaceUserRuleValues(CAPIWorkItem apiWorkItem, CEntity baseEntity, string xPathBase, ICredential oCredential, string sValidationExpression)
        {
            return ReplaceUserRuleValues(apiWorkItem, baseEntity, xPathBase, oCredential, sValidationExpression, false);
        }

		/// <summary>
		/// Metodo que busca coincidencias de expresiones regulares de 
		/// subreglas y reemplaza los valores.
		/// </summary>
		/// <param name="apiWorkItem">API worktem executing the validation.</param>
		/// <param name="baseEntity">Entity we are currently evaluating</param>
		/// <param name="xPathBase">XPath we are currently working with</param>
		/// <param name="oCredential">Credential to be used when evaluating</param>
		/// <param name="sValidationExpression">expresion que representa la regla</param>
        /// <param name="bIsGridValidation">is grid validation?</param>
		/// <returns>Returns orginal String with the parameters replaced.</returns>
        public static string ReplaceUserRuleValues(CAPIWorkItem apiWorkItem, CEntity baseEntity, string xPathBase, ICredential oCredential, string sValidationExpression, bool bIsGridValidation)
		{
			try
			{
                Regex regEx = new Regex("<[Rr]ule:([_a-zA-Z0-9]*)/?>");
				
                for (Match match = regEx.Match(sValidationExpression); match.Success; match = match.NextMatch())
				{
					string ruleText = match.Value;
					string szRule = ruleText;
					szRule = match.Groups[1].Value;
					IRule oRule = CRuleManager.getRule(szRule);					
					// A rule whose context entity is the base entity is evaluated from the root,
					// so the xpath is cleared; this carries over to every later match in the same
					// expression.
					if (oRule != null && oRule.IdContextEntity == baseEntity.Id)
					{
						xPathBase = "";
					}

					if (oRule == null)
					{
						throw new ApplicationException("Rule:" + szRule + " was not found.");
					}

					object szRuleObject;
					// Boolean expression rules go through evalRule and all other rules through
					// processRule.
					if (oRule.GetType().Name == "CBooleanExpression")
					{
                        szRuleObject = CRuleEngine.evalRule(oRule?.RuleGuid ?? Guid.Empty, apiWorkItem.Scope, xPathBase, oCredential, apiWorkItem, baseEntity.Id);
					}
					else
					{
                        szRuleObject = CRuleEngine.processRule(oRule?.RuleGuid ?? Guid.Empty, xPathBase, oCredential, false, apiWorkItem, baseEntity.Id);
					}

                    // Inside a grid expression a date has to be quoted, or the evaluated text
                    // would read as bare tokens, for example '01/02/2020 10:00:00'.
                    if (szRuleObject is DateTime && bIsGridValidation)
                    {
                        szRuleObject = "'" + szRuleObject.ToString() + "'";
                    }

					sValidationExpression = sValidationExpression.Replace(ruleText, szRuleObject.ToString());
				}
			}
			catch (Exception e)
			{
				throw new ApplicationException("Error trying to evaluate the subrule", e);
			}

			return sValidationExpression;
		}

		/// <summary>
		/// Retrieves an attribute that declares the needed parent path and does not load a value
		/// </summary>
		/// <param name="oContextEntity">The entity from which the nested path starts</param>
		/// <param name="sNestedAttrib">The attribute's nested path</param>
		/// <returns>The form attribute without values</returns>
		public CAttribute GetEmtpyAttribute(CEntity oContextEntity, string sNestedAttrib)
		{
			// Walks a dotted path such as "a.b.c", moving to the related entity at each step, and
			// returns the metadata of the last attribute.
			string[] nestedSplit = sNestedAttrib.Split('.');
			CEntity baseEntity = oContextEntity;
			CAttribute oAttrib = null;

			foreach(string singleNestedAttrib in nestedSplit)
			{
				if(!baseEntity.Attributes.ContainsKey(singleNestedAttrib))
					throw new Exception(string.Format("Unable to find path for attribute <{0}> used in a grid validation", sNestedAttrib));

				oAttrib = baseEntity.Attributes[singleNestedAttrib];
				// A zero related-entity id means a plain value; the walk stays on the current
				// entity for the next segment.
				if(oAttrib.IdRelatedEntity != 0)
					baseEntity = CEntityManager.GetEntity(oAttrib.IdRelatedEntity);
			}

			return oAttrib;
		}

		/// <summary>
		/// Adds the missing columns in a datatable, so that no errors are thrown when trying to evaluate a grid validations expression
		/// </summary>
		/// <param name="dtData">The datatable in which the columns will be added</param>
		/// <param name="sNestedAttrib">The attribute's nested path</param>
		/// <param name="oContextEntity">The form's context entity</param>
		public void AddNestedAttrib(DataTable dtData, string sNestedAttrib, CEntity oContextEntity)
		{
			// Dotted paths become column names with "__", so "a.b" is stored as "a__b".
			string szColumnName = sNestedAttrib.Replace(".", "__");
			if(dtData.Columns[szColumnName] == null)
			{
				CAttribute oAttrib = GetEmtpyAttribute(oContextEntity, sNestedAttrib);
				CEntity oAttribEntity = CEntityManager.GetEntity(oAttrib.IdEnt);
				// The filter on a key of -1 fetches only the column schema, which supplies the
				// data type for the new column.
				DataTable dtAttribMetadata = oAttribEntity.GetDataTable("*", "", "", "", string.Format("{0}=-1", oAttribEntity.SurrogateKey));

				//Create the missing column
				dtData.Columns.Add(szColumnName, dtAttribMetadata.Columns[oAttrib.Source].DataType);

				//Load the data of the column
				for(int iRow = 0; iRow < dtData.Rows.Count; iRow++)
				{
					// Each row is looked up by the context entity's surrogate key, so dtData must
					// already hold that column.
					object surrogateKey = dtData.Rows[iRow][oContextEntity.SurrogateKey];
					object oValue = CEntityManager.getAttrib(oContextEntity.Name, surrogateKey, sNestedAttrib);
					dtData.Rows[iRow][szColumnName] = oValue;
				}
			}
		}

		/// <summary>
		/// Builds a datatable from a Virtual Entity
		/// </summary>
		/// <param name="scope">Virtual entity holder</param>
		/// <param name="sFactName">The fact that will be used to build the DataTable</param>
		/// <param name="sFilterAttrib">The attribute containing the filter</param>
		/// <param name="idOrderByAttrib">The attribute containing the order criteria</param>
		/// <param name="xPathBase">The xpath to use as an initial context</param>
		/// <param name="sNestedAttribs">Nested attribute( in the form of parent1.parent2.attrName )</param>
		/// <returns>The related table</returns>
        protected DataTable GetDataTable(CEntity PVentity, IScopeable scope, string xPathBase, string sFactName, string sFilterAttrib, int idOrderByAttrib, string[] sNestedAttribs)
		{

			CEntity oEntity = BACEntityManagerUtil.GetEMEntityXPath(PVentity, BACEntityManagerUtil.convertXPathToMetadata(xPathBase));
			CEntity oRelatedEntity = CEntityManager.GetEntity(oEntity.Facts[sFactName].RightEntity.Id);
			DataTable dtData = new DataTable();
            ArrayList aData;
			foreach (CAttribute oAttrib in oRelatedEntity.Attributes.Values)
			{
				// The first columns mirror the related entity's attributes; nested columns and the
				// bookkeeping columns id, hasExternalAttrib and realGridCount come after them.
				dtData.Columns.Add(oAttrib.Name, oAttrib.PlatformType);
			}

			if(sNestedAttribs != null)
			{
				foreach(string sNestedAttrib in sNestedAttribs)
				{
					string xPath = xPathBase;
					if(xPath.Length > 0)
						xPath += ".";
					// The nested path may arrive with "__" separators; they are turned back into
					// dots to resolve the attribute type.
					xPath += sFactName + "." + sNestedAttrib.Replace("__", ".");
					CAttribute oAttrib = BACEntityManagerUtil.GetEMAttXPath(PVentity, BACEntityManagerUtil.convertXPathToMetadata(xPath));
					dtData.Columns.Add(sNestedAttrib.Replace(".", "__"), oAttrib.PlatformType);
				}
			}

			dtData.Columns.Add("id");
			dtData.Columns.Add("hasExternalAttrib", typeof(bool));
			dtData.Columns.Add("realGridCount", typeof(int));
			string sNewXpathBase = xPathBase.Replace("__", ".");
			if(sNewXpathBase.Length > 0 && !sNewXpathBase.EndsWith("."))
				sNewXpathBase += ".";
			sNewXpathBase += sFactName;
			sNewXpathBase = BAUtil.BuildXPath(sNewXpathBase);
			aData = (ArrayList) scope.getXPath(sNewXpathBase);
			if (aData != null)
			{
				foreach (object oEntityData in aData)
				{
					DataRow dr = dtData.NewRow();
					foreach (CAttribute oAttrib in oRelatedEntity.Attributes.Values)
					{
						object oValue = BAPropertyUtils.getProperty(oEntityData, oAttrib.Name);
						// Related entities are stored by their id so the expression can compare
						// plain values.
						if(oValue is BaseEntity)
						{
							object oId = ((BaseEntity)oValue).getId();
							dr[oAttrib.Name] = oId;
						}
						else
						{
							dr[oAttrib.Name] = oValue == null? DBNull.Value: oValue;
						}
					}

					if(sNestedAttribs != null)
					{
						foreach(string sNestedAttrib in sNestedAttribs)
						{
							object oValue = BAPropertyUtils.getPropertyXPath(oEntityData, sNestedAttrib);
							if(oValue is BaseEntity)
							{
								object oId = ((BaseEntity)oValue).getId();
								dr[sNestedAttrib.Replace(".", "__")] = oId;
							}
							else
							{
								dr[sNestedAttrib.Replace(".", "__")] = oValue == null? DBNull.Value: oValue;
							}
						}

						dr["hasExternalAttrib"] = true;
					}
					else
					{
						dr["hasExternalAttrib"] = false;
					}

					dr["id"] = BAPropertyUtils.getProperty(oEntityData, "id");

					dtData.Rows.Add(dr);
					// realGridCount holds the 1-based position of the row, so the last row holds
					// the real row count even if a fake row is later added to an empty table.
					dtData.Rows[dtData.Rows.Count - 1]["realGridCount"] = dtData.Rows.Count;
				}
			}

			// With no rows but nested attributes, a single row is added when a nested attribute
			// starts at the attribute that links back to the parent entity, so expressions over
			// that value still have data.
			if(sNestedAttribs != null && dtData.Rows.Count == 0)
			{
				//Check if any of the nested attribs resides in the current entity
				//in that case, create a fake entry containing that value
				DataRow dr = dtData.NewRow();
				object oValue = null;
				string szXPath = "";
				string szAttribName = "";
				string szAttribParent = "";
				CAttributesHashTable actualAttributes = oRelatedEntity.Attributes;
				bool bCreateFakeEntry = false;
				
				foreach(CAttribute oAttrib in actualAttributes.Values)
				{
					// If more than one attribute links back to the parent entity, the last one
					// found wins.
					if(oAttrib.IdRelatedEntity == oEntity.Id)
						szAttribName = oAttrib.Name;					
				}



				foreach(string sNestedAttrib in sNestedAttribs)
				{
					// The part before the first dot is matched against the back-link attribute;
					// a nested attribute without a dot has no parent part and never matches.
					int iDotIndex = sNestedAttrib.IndexOf(".");
					szAttribParent = iDotIndex < 0 ? "" : sNestedAttrib.Substring(0, iDotIndex);
					if(szAttribName != "" && szAttribName == szAttribParent)
					{
					    bCreateFakeEntry = true;

						szXPath = xPathBase;
						if(szXPath.Length > 0)
							szXPath += ".";
						szXPath += sFactName + "." + sNestedAttrib;
						szXPath = szXPath.Replace("__", ".");
						oValue = scope.getXPath(szXPath);
						
						if(oValue is BaseEntity)
						{
							oValue = ((BaseEntity)oValue).getId();
						}
						else if(oValue is ArrayList && ((ArrayList)oValue).Count == 0)
						{
							oValue = null;
						}
						else if(oValue is ArrayList && ((ArrayList)oValue).Count > 0)
						{
							oValue = ((ArrayList)oValue)[0];
						}

						dr[sNestedAttrib.Replace(".", "__")] = oValue == null? DBNull.Value: oValue;						
					}
				}

				if(bCreateFakeEntry)
				{
					dr["hasExternalAttrib"] = true;
					// A realGridCount of 0 marks the added row, so the row-count rewrite below
					// sees an empty grid.
					dr["realGridCount"] = 0;
					dtData.Rows.Add(dr);
				}
			}

			return dtData;
		}

		/// <summary>
		/// Checks a grid's visibility
		/// </summary>
		/// <param name="idRender">The grid's identifier</param>
		/// <returns>True if the grid is visible, false otherwise</returns>
		private bool isVisibleGrid(int idRender)
		{
			bool isVisibleGrid = false;
			
			// Exact comparison against each item of a comma-separated id list; spaces around an id
			// make it fail to match.
			foreach(string sIdRender in m_sVisibleGrids.Split(','))
			{
				if(sIdRender == idRender.ToString())
				{
					isVisibleGrid = true;
					break;
				}
			}

			return isVisibleGrid;
		}

		/// <summary>
		/// Perform the form grid related validations
		/// </summary>
		/// <param name="apiWorkItem">The workItem for which the validations will be performed</param>
		/// <param name="scope">Holder of the form's data</param>
		/// <param name="PVentity">The entity used in the form</param>
		/// <param name="sOriginalXPathBase">The xpath of the form's container</param>
		/// <param name="oCredential">IManager the needed credential to process rules</param>
		/// <param name="sErrorMessage">To send out the errormessage</param>
		/// <param name="idRenderError">Sends out the render to be highlighted</param>
		/// <param name="idRenderValidationError">Sends out the validation that failed</param>
		/// <returns>Validation passed (true) or not</returns>
		public bool PerformGridValidations(CAPIWorkItem apiWorkItem, IScopeable scope, CEntity PVentity, string sOriginalXPathBase, ICredential oCredential, 
			ref string sErrorMessage, ref int idRenderError, ref int idRenderValidationError)
		{
			bool bFormValidationSucceeded = true;
			string xPathBase = sOriginalXPathBase;

			sErrorMessage = string.Empty;

			if(GridValidationsCounter > 0)
			{
				//First check the grid validations
				foreach(CRenderValidation oRenderValidation in m_aGridValidations)
				{
					if(isVisibleGrid(oRenderValidation.m_idRender))
					{
						// The validation's xpath is appended and its last segment dropped, because
						// the fact lives one level up; "a.b" gives "a", and a single segment gives
						// the root.
						xPathBase = sOriginalXPathBase;
						if(oRenderValidation.m_sXPath.Length > 0)
						{
							xPathBase = xPathBase.Length == 0? oRenderValidation.m_sXPath: xPathBase + "." + oRenderValidation.m_sXPath;
							if(xPathBase.IndexOf(".") > 0)
								xPathBase = xPathBase.Substring(0, xPathBase.LastIndexOf('.'));
							else
								xPathBase = "";
						}

						CEntity oEntity = BACEntityManagerUtil.GetEMEntityXPath(PVentity, BACEntityManagerUtil.convertXPathToMetadata(xPathBase));
						CFact oFact = oEntity.FactsID[oRenderValidation.m_idFact];
						DataTable dtFact = GetDataTable(PVentity, scope, xPathBase, oFact.Name, "", -1, oRenderValidation.m_sNestedAttribs);

						try
						{
                            string sValidationExpression = ReplaceUserRuleValues(apiWorkItem, PVentity, xPathBase, oCredential, oRenderValidation.m_sValExpression, true);

							// When rows carry nested values, the row count is taken from
							// realGridCount so that an added row with count 0 is not counted.
							if(dtFact.Select("hasExternalAttrib = 1").Length > 0 && sValidationExpression.IndexOf("oDataTable.Rows.Count") > -1)
							{
								//Special case when the script needs the row count (delete and sum related tasks)
								sValidationExpression = sValidationExpression.Replace("oDataTable.Rows.Count", "int.Parse(oDataTable.Rows[oDataTable.Rows.Count - 1][\"realGridCount\"].ToString())");
							}

							// The expression describes the failing condition, so true means the
							// validation failed.
							bFormValidationSucceeded = !Convert.ToBoolean(CRuleEngine.evalRule(sValidationExpression, dtFact));
						}
						catch(Exception e)
						{
							throw new CMagicFormException(Defs.BaseApplicationException.ENumberError.eItemNotFoundInMagicForm, string.Format(CResources.GetResourceString("CMagicForm_ErrorPerformingGridValidations", "An error ocurred while trying to perform the grid validations for the form {0}. It is posible that the attribute has been removed, or the relation has been changed"), m_IdForm) + "\n" + e.Message, e, (System.Collections.Specialized.NameValueCollection)null);
						}

						if(!bFormValidationSucceeded)
						{
							sErrorMessage = oRenderValidation.m_sMessage;
							idRenderError = oRenderValidation.m_idRender;
							idRenderValidationError = oRenderValidation.m_idRenderValidation;
							// Only the first failing validation is reported; later ones are not
							// evaluated.
							break;
						}
					}
				}

				// Child forms are checked only after every grid on this form passed, and the first
				// failing child stops the loop.
				if(bFormValidationSucceeded)
				{
					//If the grid validations went ok, keep checking the children forms
					foreach(CFormValidationsInfo oFormValidationsInfo in m_aFormValidationsInfo)
					{
						xPathBase = sOriginalXPathBase;
						if(oFormValidationsInfo.XPath.Length > 0)
						{
							xPathBase = xPathBase.Length == 0? oFormValidationsInfo.XPath: xPathBase + "." + oFormValidationsInfo.XPath;
							if(xPathBase.IndexOf(".") > 0)
								xPathBase = xPathBase.Substring(0, xPathBase.LastIndexOf('.'));
							else
								xPathBase = "";
						}

						CEntity oParentEntity = BACEntityManagerUtil.GetEMEntityXPath(PVentity, BACEntityManagerUtil.convertXPathToMetadata(xPathBase));
						string sFormXPath = xPathBase;

						// A source attribute of -1 means the child form shares the parent's xpath;
						// otherwise the attribute name is added to it.
						if(oFormValidationsInfo.m_idSourceAttrib != -1)
						{
							CAttribute attrib = oParentEntity.AttributesID[oFormValidationsInfo.m_idSourceAttrib];

							if(sFormXPath.Length > 0)
								sFormXPath += ".";
							sFormXPath += attrib.Name;
						}

						bFormValidationSucceeded = oFormValidationsInfo.PerformGridValidations(apiWorkItem, scope, PVentity, sFormXPath, oCredential, ref sErrorMessage, ref idRenderError, ref idRenderValidationError);

						if(!bFormValidationSucceeded)
							break;
					}
				}
			}

			return bFormValidationSucceeded;
		}

		/// <summary>
		/// Perform the form grid related validations
		/// </summary>
		/// <param name="oEntity">The entity to be checked</param>
		/// <param name="oContextEntity">The entity that represents the form's container</param>
		/// <param name="oCredential">IManager the needed credential to process rules</param>
		/// <param name="sErrorMessage">To send out the errormessage</param>
		/// <returns>Validation passed (true) or not</returns>
		public bool PerformGridValidations(CEntity oEntity, CEntity oContextEntity, ICredential oCredential, 
			ref string sErrorMessage, ref int idRenderError, ref int idRenderValidationError)
		{
			bool bFormValidationSucceeded = true;


			sErrorMessage = string.Empty;

			if(GridValidationsCounter > 0)
			{
				//First check the grid validations
				foreach(CRenderValidation oRenderValidation in m_aGridValidations)
				{
					if(isVisibleGrid(oRenderValidation.m_idRender))
					{
						DataTable dtFact = null;
						try
						{
							CFact oFact = oEntity.FactsID[oRenderValidation.m_idFact];
							CEntity oRelatedEntity = oFact.RightEntity;
							string szFactSource = oFact.Source;
							string szRelationKey = Convert.ToString(oFact.LeftEntitySurrogateKey);
							dtFact = oFact.ChildEntities.GetDataTable();

							if(oRenderValidation.m_sNestedAttribs != null)
							{
								foreach(string sNestedAttrib in oRenderValidation.m_sNestedAttribs)
								{
									AddNestedAttrib(dtFact, sNestedAttrib, oRelatedEntity);
								}
							}
						}
						catch(Exception)
						{
							//This is probably a hack, but will deal with cases in which the attribute was dleted, or the linking relation changed
							continue;
						}

						try
						{
							bFormValidationSucceeded = !Convert.ToBoolean(CRuleEngine.evalRule(CFormValidationsInfo.ReplaceUserRuleValues(oContextEntity, oCredential, oRenderValidation.m_sValExpression) , dtFact));
						}
						catch(Exception e)
						{
							throw new CMagicFormException(Defs.BaseApplicationException.ENumberError.eItemNotFoundInMagicForm, string.Format(CResources.GetResourceString("CMagicForm_ErrorPerformingGridValidations", "An error ocurred while trying to perform the grid validations for the form {0}. It is posible that the attribute has been removed, or the relation has been changed"), m_IdForm) + "\n" + e.Message, e);
						}

						if(!bFormValidationSucceeded)
						{
							sErrorMessage = oRenderValidation.m_sMessage;
							idRenderError = oRenderValidation.m_idRender;
							idRenderValidationError = oRenderValidation.m_idRenderValidation;
							break;
						}
					}
				}

				if(bFormValidationSucceeded)
				{
					//If the grid validations went ok, keep checking the children forms
					foreach(CFormValidationsInfo oFormValidationsInfo in m_aFormValidationsInfo)
					{
						CEntity oEntityToCompare = oEntity;
						if(oFormValidationsInfo.m_idSourceAttrib != -1)
						{
							object oIdAttribValue = null;
							try
							{
								oIdAttribValue = oEntity.AttributesID[oFormValidationsInfo.m_idSourceAttrib].Value;
							}
							catch(Exception)
							{
								//This is probably a hack, but will deal with cases in which the attribute was deleted, or the linking relation changed
								continue;
							}

							// A child form whose source attribute is empty is skipped rather than
							// validated.
							if(UtilCommons.IsNull(oIdAttribValue))
								continue;

							// Uses the entity id loaded from ENTITYINFO, which stays -1 if that
							// table had no rows.
							oEntityToCompare = CEntityManager.GetEntity(oFormValidationsInfo.m_idEntity, oIdAttribValue);
						}

						bFormValidationSucceeded = oFormValidationsInfo.PerformGridValidations(oEntityToCompare, oEntity, oCredential, ref sErrorMessage, ref idRenderError, ref idRenderValidationError);

						if(!bFormValidationSucceeded)
							break;
					}
				}
			}

			return bFormValidationSucceeded;
		}
		/// <summary>
		/// This method loads the form validation information
		/// </summary>
		private void LoadValidationsInfo()
		{
			CFormValidatorDA oFormValidatorDA = new CFormValidatorDA();
			DataSet ds = oFormValidatorDA.GetFormValidationInfo(m_IdForm);

			//First load the grid validations
			DataTable dtRendervalidation = ds.Tables["RENDERVALIDATION"];
			foreach(DataRow dr in dtRendervalidation.Rows)
			{
				CRenderValidation oRenderValidation = 
					new CRenderValidation(Convert.ToInt32(dr["idRender"]), 
						Convert.ToInt32(dr["idRenderValidation"]), 
						dr["rdrValExpression"].ToString(), 
						dr["rdrValMessage"].ToString(), 
						Convert.ToInt32(dr["idFact"]),
						dr["XPATH"].ToString());

				m_aGridValidations.Add(oRenderValidation);
			}
			//Now load the children forms validations
			DataTable dtChildForms = ds.Tables["CHILDFORMS"];
			foreach(DataRow dr in dtChildForms.Rows)
			{
				CFormValidationsInfo oFormValidationInfo = new CFormValidationsInfo(Convert.ToInt32(dr["idDisplayForm"]), 
					Convert.ToInt32(UtilCommons.IsNull(dr["idAttrib"])?-1:dr["idAttrib"]), 
					m_sVisibleGrids,
					dr["XPATH"].ToString());

				m_aFormValidationsInfo.Add(oFormValidationInfo);
			}

			DataTable dtEntity = ds.Tables["ENTITYINFO"];
			if(dtEntity.Rows.Count > 0)
			{
				m_idEntity = Convert.ToInt32(dtEntity.Rows[0]["idEnt"]);
			}
		}
		#endregion
	}
}
