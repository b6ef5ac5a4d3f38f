using System;
using System.Data;
using System.Text;
using System.Web;
using System.Drawing;
using System.Web.UI.WebControls;
using Aspose.Cells;
using PrireNor.BL;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;
using PrireNor.Render.Util;
using PrireNor.Util;
using PrireNor.Web.Interfaces;
using Prirenor.BusinessEntities.Entities;
using Prirenor.Injection;
using Prirenor.Metadata.BusinessRules.Rules;
using Prirenor.UtilCommon;
using CResourceManager = PrireNor.Render.Util.CResourceManager;
using System.Collections;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render
{
    /// <summary>
    /// Class that renders an entity preview
    /// </summary>
    public class CPreviewMagicForm: CEntityMagicForm, IPreviewMagicForm 
    {
        #region Properties
        private string sFormName;
        public string FormName
        {
            get { return sFormName; }
        }
        /// <summary>
        /// Render a form 
        /// </summary>
        /// <param name="idForm">Form Id</param>
        public void PreviewForm(int idForm)
        {
            dsCase = m_oItem.GetFormInfo(idForm, null);
            //--Get Entity id
            int entid = Convert.ToInt32(dsCase.Tables["FORM"].Rows[0]["idEnt"]);

            //-- Fill entity info...
            oEntity = CEntityManager.GetEntity(entid);
            oEntity.FillSchema = true;
            DataTable Case = oEntity.GetDataTable();
            Case.TableName = "CASE";
            dsCase.Tables.Add(Case);

            sFormName = dsCase.Tables["FORM"].Rows[0]["frmDisplayName"] == DBNull.Value ? string.Empty : dsCase.Tables["FORM"].Rows[0]["frmDisplayName"].ToString();

            //-- Render the form
            RenderForm();
        }

        /// <summary>
        /// Method that generates a url that points to the actual page with the specified
        /// parameters
        /// </summary>
        /// <param name="idRender">Render id that will be used as id for the new Return URL</param>
        /// <returns>To return url</returns>
        protected override  string BuildReturnURL(int idRender)
        {
            return "";
        }
		/// <summary>
		/// Evaluates rule (or run-time condition) based on 
		/// display YES/NO tri-state meta-field value
		/// To be used when rules domain object is not applicable
		/// </summary>
		/// <param name="sPF">Magic Form interactor</param>
		/// <returns>Zero for not applicable</returns>
		/// <returns>One for applicable</returns>
        protected override int EvalRule(SPropertyForm sPF, Guid iDisplayTristate)
        {
            if (!iDisplayTristate.Equals(SystemRule.FALSE_GUID))
                return 1;
            else
                return 0;
        }
        protected override string HtmlEncode(string text)
        {
            return text;
        }

        protected override object GetAttValue(ref SPropertyForm sPF)
        {
            bool defaultValue = false;
            return GetAttValue(ref sPF, ref defaultValue);
        }

        protected override object GetAttValue(ref SPropertyForm sPF, ref bool bValueFromRenderDefault)
        {
            bValueFromRenderDefault = false;
            return DBNull.Value;
        }

        protected override object GetAttId(ref SPropertyForm sPF)
        {
            bool defaultValue = false;
            return GetAttId(ref sPF, ref defaultValue);
        }

        protected override object GetAttId(ref SPropertyForm sPF, ref bool bValueFromRenderDefault)
        {
            bValueFromRenderDefault = false;
            return DBNull.Value;
        }

        protected override int ControlFocus
        {
            get { return -1; }
        }

        protected override object EvalRule(string sRuleExp)
        {
            return "0";
        }
        #endregion

        public CPreviewMagicForm(ISite PageContext) : base(PageContext)
        {
        }

        #region Render methods

        /// <summary>
		/// Render a grid (join fact type entity to grid format) 
		/// </summary>
		/// <param name="sPF">Parameters to render</param>
        protected override void dJoinGrid(SPropertyForm sPF, string sEntityContext)
        {
            if (sPF.idFact <= 0)
                throw new ApplicationException(CResources.GetResourceString("CPreviewMagicForm_FactNotSupported", "Fact is not specified"));

            //-- Get the attribute value. it is used to identify if there is any relation instance associated, it it not
            //-- Form beging load, so, there could not be any instance    
            GetAttValue(ref sPF);

            //-- Get the entity relations instance for the current context...
            CEntity oRelInst = GetEntityRelInstance(sEntityContext);
            //-- Get the fact of the relation instance
            CFact oRule = oRelInst.FactsID[sPF.idFact];

            //-- Get display name
            if (sPF.sDisplayName.Length == 0)
            {
                sPF.sDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.FACT,"factDisplayName", oRule.Id, oRule.DisplayName);
            }

            //-- Render the label
            RenderFieldLabel(sPF, "");

            //-- Left close column and start join column, open row
            H.W("");            
            H.W("</tr><tr><td colspan=2 align=center>");

           //--Visible
           if (DisplayValue(sPF))
           {
               //-- Create a new instance of the grid
               CGrid oGrd = new CGrid(m_PageContext);
               //-- Set the columns parameters
               JoinGridParam gp = new CMagicForm.JoinGridParam();
               gp.idRender = sPF.idRender;
               gp.oFact = oRule;
               
               int idGroupColName = -1;
               if (sPF.RenderEx.Contains("GroupColumn"))
               {
                  
                   idGroupColName = Convert.ToInt32(sPF.RenderEx["GroupColumn"]) - 1;
                   //-- Add the opened group column
                   if (sPF.RenderEx.Contains("idEditForm"))
                       idGroupColName++;
                   //-- ADD DELETE
                   if (sPF.RenderEx.Contains("AllowDelete"))
                       idGroupColName++;                       
               }

               if (sPF.RenderEx.Contains("idEditForm"))
               {
                   //--Set rule action to edit (If user has permissions) in customer case                                         
                   oGrd.AddColumn(new CGridColumn(-1, "Edit", CResourceManager.RM.GetString("LnkEdit"), null));                   

                   gp.idEditForm = Convert.ToInt32(sPF.RenderEx["idEditForm"]);
               }
               if (sPF.RenderEx.Contains("idAddForm"))
               {
                    gp.idAddForm = Convert.ToInt32(sPF.RenderEx["idAddForm"]);
               }
               else
               {
                    gp.idAddForm = gp.idEditForm;
               }

               if (sPF.RenderEx.Contains("AllowDelete"))
               {
                    gp.bAllowDelete = Convert.ToBoolean(sPF.RenderEx["AllowDelete"]);
                    //--Set rule action to delete (If user has permissions) in customer case
                    if (gp.bAllowDelete)
                        oGrd.AddColumn(new CGridColumn(-2, "Delete", CResourceManager.RM.GetString("LnkDelete"), null));           

               }
               else
                   gp.bAllowDelete = false;

               if (oRule.RelationType == FactRelationType.Single_Multiple)
               {
                    oGrd.AddColumn(new CGridColumn(-3, "Include", CResourceManager.RM.GetString("LnkInclude"), null));
               }
               gp.oRightEntity = oRule.RightEntity;

               DataTable relInstance;
               if (!IsNull(oRelInst.SurrogateKeyValue))
               {
                   if (!IsNull(sPF.sFilterAttrib) && sPF.sFilterAttrib.ToString().Length > 0)
                   {
                       relInstance = oRule.ChildEntities.GetDataTable(sPF.sFilterAttrib.ToString(), true);
                   }
                   else
                   {
                       relInstance = oRule.ChildEntities.GetDataTable(true);
                   }
                   
               }
               else
               {
                   relInstance = new DataTable();
               }

               oGrd.GroupColumn = idGroupColName;               

               oGrd.oUserParam = gp;
               oGrd.EFieldRenderHook += new PrireNor.Render.Util.CGrid.FieldRenderHook(FieldRenderGrid);

               if (IsNull(sPF.idDisplayForm))
               {//-- Use all attributes of the right entity if does not have a specified layout for joining control
                   foreach (System.Collections.DictionaryEntry de in oRelInst.FactsID[sPF.idFact].RightEntity.Attributes)
                   {                     
                       CAttribute cA = (CAttribute)de.Value;
                       if (cA.Source != oRelInst.FactsID[sPF.idFact].Source)
                       {                         
                           string sAttribDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.ATTRIB, "attribDisplayName", cA.Id, cA.DisplayName);
                           oGrd.AddColumn(new CGridColumn(cA.Id, cA.Name, sAttribDisplayName, relInstance.Columns[cA.Source]));
                       }
                   }
               }
               else
               {//-- Use definition of the joining control
                   //-- Set the size to render all the grid
                   oGrd.iSize = 1000;
                   //-- Take the definition of the join renders
                   DataSet dsFDef = m_oItem.GetFormInfo(Convert.ToInt32(sPF.idDisplayForm), null);
                   foreach (DataRow drDef in dsFDef.Tables["PD"].Rows)
                   {
                        if (drDef["idAttrib"] != DBNull.Value)
                        {
                            //-- Fill props info...
                            SPropertyForm sPF1 = FillPropertyVars(drDef, true, true, sEntityContext);
                            string sDisplayName;
                            if (!CMagicForm.IsEmpty(drDef["rdrDisplayName"]))
                            {
                                sDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.RENDER, "rdrDisplayName", Convert.ToInt32(drDef["idRender"]), drDef["rdrDisplayName"].ToString());
                }
                else
                {
                                sDisplayName =ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.ATTRIB, "attribDisplayName", Convert.ToInt32(drDef["idAttrib"]), drDef["attribDisplayName"].ToString());
                            }
                           
                            oGrd.AddColumn(new CGridColumn(Convert.ToInt32(drDef["idAttrib"]), drDef["attribName"].ToString(), sDisplayName, relInstance.Columns[drDef["attribSrc"].ToString()],sPF1));
                        }
                   }
               }
               oGrd.bShowFooter   = false;
               if (sPF.isEditable)
               {
                   string sEntityDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.ENTITY, "entDisplayName", oRelInst.FactsID[sPF.idFact].RightEntity.Id, oRelInst.FactsID[sPF.idFact].RightEntity.DisplayName);

                   H.W("</td></tr><tr><td colspan=2>");

                   string sURL = "../Admin/Entity.aspx?idEntity=" + oRelInst.FactsID[sPF.idFact].IdRightEntity + 
                       "&idSurrogateKey=-1&idForm=" + gp.idAddForm + 
                        "&idFact=" + sPF.idFact + "&idLeftEntityFact=" + oRelInst.Id + "&idLeftEntityFactKey=" + oRelInst.SurrogateKeyValue + 
                       "&ReturnURL=" + BuildReturnURL(sPF.idRender);

                   H.W("<a href=\"javascript:SetValue('" + MagicFormDefs.pfxHidden + "URL', '" + sURL + "');SetValue('" +
                   MagicFormDefs.pfxHidden + "Button', '" + sBtnSave + "');document.frm.submit();\">" + string.Format(CResourceManager.RM.GetString("AddEntity"), sEntityDisplayName) + "</a>");
               }
               if (ControlFocus == sPF.idRender)
               {
                   H.W("<a name=\"BAFocus\" href=\"#\"></a>");
               }
           }
           H.W("");
        }

        /// <summary>
        /// Render a combo with dynamic values filtering
        /// </summary>
        /// <param name="sPF">Structure with the definition to herit</param>
        protected override void dComboDynamic(SPropertyForm sPF, string sFilterValueCombo)
        {
            dComboDynamicPrevious(sPF, sFilterValueCombo);
        }

        /// <summary>
        /// Draw Date selector
        /// </summary>
        protected override void dDateTime(ref SPropertyForm sPF, bool bHour)
        {
            base.dDateTime(ref sPF, bHour, false);
        }

        /// <summary>
        /// Draw Letter selector
        /// </summary>
        protected override void dLetter(SPropertyForm sPF, int idAttrib, string sEntityContext)
        {
            StringBuilder sbHTMLValue = new StringBuilder();
            sbHTMLValue.Append("<input type=\"button\" name=\"");
            sbHTMLValue.Append(sPF.sNamePrefix + sPF.sName);
            sbHTMLValue.Append("\" value=\"");
            sbHTMLValue.Append(CResourceManager.RM.GetString("EditLetter"));
            sbHTMLValue.Append("\" class=\"sbttn\">");
            //-- Get the attribute value
            object oValue;
            oValue = GetAttValue(ref sPF);
            if (oValue is LetterUploadRecord)
            {
                oValue = ((LetterUploadRecord)oValue).getIdTemplate();
            }
            RenderLabelAndControl(sPF, sbHTMLValue, oValue);
        }

        /// <summary>
        /// Render a text box with allows to search on it
        /// </summary>
        /// <param name="sPF">Structure with the definition to herit</param>
        protected override void dJoinSearchText(SPropertyForm sPF)
        {
            StringBuilder sbHTMLValue = new StringBuilder();
            //-- Get the size of the control
            string sSize = sPF.RenderEx.Contains("Size") ? sPF.RenderEx["Size"].ToString() : "20";
            //-- Genrate the join search text box
            sbHTMLValue.Append("<input name=\"" + sPF.sNamePrefix + sPF.sName + "\" CLASS=\"mask\" preset=\"texto\" Value=\"\" maxlength=" + sPF.iMaxLength.ToString() + " Size=" + sSize + " title=\"" + sPF.sDescription + "\">&nbsp;&nbsp;");
            //-- Add the search button
            sbHTMLValue.Append("<input type=\"button\" name=\"btnJoinSearch\" value=\"" + CResourceManager.RM.GetString("BtnSearch2").Trim() + "\" class=\"sbttn\">");
            RenderLabelAndControl(sPF, sbHTMLValue, null);
        }

        /// <summary>
        /// Render a combo with favorites values filtering
        /// </summary>
        /// <param name="idRender">Id of the render</param>
        /// <param name="sPF">Structure with the definition to herit</param>
        protected override void dComboFavorites(object idRender, SPropertyForm sPF, string sFilterValueCombo)
        {
            object oAttrib;
            oAttrib = GetAttId(ref sPF);

            StringBuilder sbHTMLValue = new StringBuilder();            
            sbHTMLValue.AppendFormat("<SELECT name={0}><option value=\"\">--------------------"
                , sPF.sNamePrefix + sPF.sName); 

            sbHTMLValue.Append("</SELECT>\r");
            sbHTMLValue.Append("<INPUT id=FavCombo" + sPF.sNamePrefix + sPF.sName + "  TYPE=BUTTON value=... >\r");
            RenderLabelAndControl(sPF, sbHTMLValue, oAttrib);
        }

        /// <summary>
        /// Render a text box with allows to search on it
        /// </summary>
        /// <param name="sPF">Structure with the definition to herit</param>
        protected override void dJoinSearchDialog(SPropertyForm sPF)
        {
            object oAttrib;
            oAttrib = GetAttId(ref sPF);

            StringBuilder sbHTMLValue = new StringBuilder();

            //-- Get the size of the control
            string sSize = sPF.RenderEx.Contains("Size") ? " size=" + sPF.RenderEx["Size"] : "";
            //-- Genrate the join search text box
            string strId = sPF.sNamePrefix + sPF.sName;
            sbHTMLValue.Append("<input id=\"" + strId + "\" name=\"" + strId + "\" Value=\"\"" + sSize + ">&nbsp;&nbsp;");

            //-- Add the search button
            sbHTMLValue.Append("<INPUT id=btn" + strId + "  TYPE=BUTTON value=" + CResourceManager.RM.GetString("BtnSearch") + " name=btn" + strId + ">\r");

            RenderLabelAndControl(sPF, sbHTMLValue, oAttrib);
        }

        /// <summary>
        /// Render label and control
        /// </summary>
        /// <param name="sPF">Render params</param>
        /// <param name="sbHTMLValue">HTML control</param>
        protected override  void RenderLabelAndControl(SPropertyForm sPF, StringBuilder sbHTMLValue, object oValue)
        {
            RenderLabelAndControl(sPF, sbHTMLValue, oValue, false);
        }

        protected override string GetJSPropChangeCtrl(SPropertyForm sPF)
        {
            return string.Empty;
        }

        protected override void dUpload(SPropertyForm sPF)
        {
            //-- Get the attribute value
            object oValue;
            oValue = GetAttValue(ref sPF);

            StringBuilder sbHTMLValue = new StringBuilder();
            sbHTMLValue.Append("<img src=\"../../img/tools/drive.gif\" align=absMiddle border=0>");

            RenderLabelAndControl(sPF, sbHTMLValue, oValue);
        }

        protected override DateTime GetDateTimeFromObject(object dateTime)
        {
            if (UtilCommons.IsEmpty(dateTime))
            {
                return DateTime.MinValue;
            }

            string dateString = dateTime.ToString();
            DateTime result;

            try
            {
                result = DateTime.Parse(dateString);
            }
            catch (Exception)
            {
                result = DateTime.MinValue;
            }
            return result;

        }
        #endregion
    }
}
