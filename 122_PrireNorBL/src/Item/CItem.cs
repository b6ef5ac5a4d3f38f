using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using PrireNor.BL.User;
using PrireNor.PAL;
using PrireNor.Rules;
using PrireNor.UI.Util;
using PrireNor.WFES;

namespace PrireNor.BL.Item
{
    /// <summary>
    /// The case, form and rule operations of the web pages (042's CSite.oItem, 049's forms,
    /// 072's web services): cases are handed on to 017's workflow manager, rules to 081's
    /// <see cref="CRuleEngine"/>. Members whose work is not known from the tree throw
    /// <see cref="NotImplementedException"/> (listed in the part's notes).
    /// </summary>
    public class CItem : IDisposable
    {
        #region Cases

        public CProcess GetProcessInfo(CUser oUser, int idCase)
        {
            return CWorkflowManager.WfManager.getProcessInstance(oUser.Credential, idCase);
        }

        public CProcess GetProcessInfoFromGuid(CUser oUser, string sGuid)
        {
            return CWorkflowManager.WfManager.getProcessInstanceFromGuid(oUser.Credential, new Guid(sGuid));
        }

        public ArrayList GetUserWorkItemList(CUser oUser, CProcess process)
        {
            throw new NotImplementedException();
        }

        public DataSet GetCase(CUser oUser, string sIdWFClass, string sIdCase, int idTask, bool bDefaultForm, int iStep)
        {
            throw new NotImplementedException();
        }

        public DataSet GetCaseSummary(CUser oUser, string sIdWFClass, string sIdCase, int idTask, bool bDefaultForm, int iStep)
        {
            throw new NotImplementedException();
        }

        public CProcess SaveCase(CUser oUser, Hashtable htItem, int idCase, long idWorkItem)
        {
            throw new NotImplementedException();
        }

        public CProcess BackCase(CUser oUser, int idCase, int idTask)
        {
            throw new NotImplementedException();
        }

        public CProcess UndoCase(CUser oUser, int idCase, int idTask)
        {
            throw new NotImplementedException();
        }

        public CProcess ProcessCaseByWorkitemId(CUser oUser, Hashtable htItem, int idCase, long idWorkItem, List<int> userBasedRouting)
        {
            throw new NotImplementedException();
        }

        public string GetCaseAppName(int idCase)
        {
            throw new NotImplementedException();
        }

        public int GetWFClass(int idCase)
        {
            throw new NotImplementedException();
        }

        public int GetNumberOfActiveVersions(int idWFClass)
        {
            throw new NotImplementedException();
        }

        public int GetTotalUrgentCases(CUser oUser, bool bCountAllItems)
        {
            throw new NotImplementedException();
        }

        public XmlDocument GetItemCount(CUser oUser, bool bCountAllItems)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Applications, categories and tasks

        public DataSet GetApplication(int idOrg)
        {
            return CApplicationUtils.GetApplication(idOrg);
        }

        public DataSet GetCategory(int idApplication)
        {
            throw new NotImplementedException();
        }

        public DataSet GetCategory(int idApplication, bool bGetCategories)
        {
            return CApplicationUtils.GetCategory(idApplication, bGetCategories);
        }

        public DataTable GetTaskList(int idWorkflow, int idWFClass, int idApplication)
        {
            throw new NotImplementedException();
        }

        public CTask GetTaskInfo(int idTask)
        {
            return CProcessDefinition.getTaskDefinition(idTask);
        }

        public int GetTaskForm(int idTask, int idCase)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Forms and renders

        public DataSet GetFormInfo(int idForm)
        {
            throw new NotImplementedException();
        }

        public DataSet GetFormInfo(int idForm, object oContext)
        {
            throw new NotImplementedException();
        }

        public DataSet GetFormInfo(Guid guidForm, object oContext)
        {
            throw new NotImplementedException();
        }

        public DataTable GetRender(int idRender, string sTableName)
        {
            throw new NotImplementedException();
        }

        public DataTable GetRenderData(int idRender, string sTableName)
        {
            throw new NotImplementedException();
        }

        public DataTable GetRenderRelatedData(int idRender, string sTableName, string sRelatedTable)
        {
            throw new NotImplementedException();
        }

        public DataSet GetFavoritesComboData(string sSource, string sDisplayColumn, string sSurrogateKey, int idUser, int idEnt, int idRender)
        {
            throw new NotImplementedException();
        }

        public object SaveReturnURL(string sURL)
        {
            throw new NotImplementedException();
        }

        public string GetReturnURL(int idReturnUrl)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Rules (081's CRuleEngine)

        public object processRule(string sCode, SUserFieldInfo fieldInfo, CUserFieldResponse fieldResponse, IScopeable scope, object apiWorkItem, string xPathBase, bool isScopeAllowed)
        {
            return CRuleEngine.processRule(sCode, fieldInfo, fieldResponse, scope, apiWorkItem, xPathBase, isScopeAllowed);
        }

        public object processRule(Guid ruleGuid, string xpathBase, string xpathContext, object oCredential, bool bUseAsUpdateRule, object apiWorkItem, int idBaseEntity)
        {
            return CRuleEngine.processRule(ruleGuid, xpathBase, xpathContext, oCredential, bUseAsUpdateRule, apiWorkItem, idBaseEntity);
        }

        public object processRule(Guid ruleGuid, int idEnt, object oKeyValue, object oCredential, bool bUseAsUpdateRule, object apiWorkItem)
        {
            return CRuleEngine.processRule(ruleGuid, idEnt, oKeyValue, oCredential, bUseAsUpdateRule, apiWorkItem);
        }

        public object evalRule(Guid ruleGuid, int idEnt, object oKeyValue, object oCredential, object apiWorkItem)
        {
            return CRuleEngine.evalRule(ruleGuid, idEnt, oKeyValue, oCredential, apiWorkItem);
        }

        public object evalRule(Guid ruleGuid, IScopeable scope, string xpathBase, string xpathContext, object oCredential, object apiWorkItem, long idBaseEntity)
        {
            return CRuleEngine.evalRule(ruleGuid, scope, xpathBase, xpathContext, oCredential, apiWorkItem, idBaseEntity);
        }

        public object evalRule(string sCode, int idEnt, object oKeyValue, object oCredential)
        {
            return CRuleEngine.evalRule(sCode, idEnt, oKeyValue, oCredential);
        }

        #endregion

        public void Dispose()
        {
        }
    }
}
