/*
 * Converts an assignee rule's stored text expression to and from a CAssigneeRuleDepExpressionVO.
 * Deserialize sorts the text into null, empty, integer constant or complex XPath. For an XPath it
 * resolves the application context entity from the workflow class of the rule's owning task, and
 * records an Error when there is none. Serialize reverses this by returning null, an empty string
 * or the expression's Value.
 */
using System;
using System.Collections.Generic;

using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Lobs.CAssigneeRuleDep.VOs;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Lobs.CAssigneeRuleDep.ManagerVO
{
    public class CAssigneeRuleDepExpressionManagerVO : IValueObjectManager<AssigneeRule, CAssigneeRuleDepExpressionVO, string>
    {
        public CAssigneeRuleDepExpressionVO Deserialize(AssigneeRule businessEntity, string valueLob, IPersistenceManager persistenceManager, Validations.Advise.AdviseDictionary errorList)
        {
            // Built before any check so the same context text can be attached to errors; a null
            // valueLob simply formats as empty here.
            var information = new Information { Name = String.Format(PrirenorObjectsErrorMessages.AssigneeRuleExpressionManager_XPathInformation, businessEntity.Id, valueLob) };

            if (valueLob == null)
            {
                return null;
            }

            if (String.IsNullOrEmpty(valueLob))
            {
                return new CAssigneeRuleDepExpressionVO();
            }

            int usableOriginator;
            // Only the parse test uses the trimmed text; the constant keeps the original, so " 42
            // " is stored as " 42 ".
            if (Int32.TryParse(valueLob.Trim(), out usableOriginator))
            {
                return new CAssigneeRuleDepExpressionVO(new VOs.ExpressionTypes.ConstanExpressionType(valueLob));
            }

            // Strips one enclosing pair of angle brackets, so "<a/b>" becomes "a/b" and "<>"
            // becomes an empty path; text with only one of the brackets is left as is.
            if (valueLob[0].Equals('<'))
            {
                if (valueLob[valueLob.Length - 1].Equals('>'))
                {
                    valueLob = valueLob.Remove(0, 1);
                    valueLob = valueLob.Remove(valueLob.Length - 1, 1);
                }
            }

            // Walks AssigneeOperation, AssignationRule and Task, so each must be non-null or this
            // throws.
            var ownerTask = businessEntity.AssigneeOperation.AssignationRule.Task;
            var businessEntityBranch = GetAppEntityFromTask(ownerTask, persistenceManager);
            // Without an application context entity the XPath cannot be built, so the failure goes
            // into errorList and null is returned, the same result as a null input.
            if (businessEntityBranch == null)
            {
                var error = new Error(String.Format(PrirenorObjectsErrorMessages.AssigneeRuleExpressionManager_InvalidApplicationEntity, businessEntity.Id))
                {
                    InnerAdvise = information
                };
                errorList.Add(error);
                return null;
            }

            var xpathWrapper = new XPathComplexWrapper(valueLob, persistenceManager, information, businessEntityBranch, ownerTask, businessEntityBranch);

            return new CAssigneeRuleDepExpressionVO(new VOs.ExpressionTypes.ComplexXPathType(xpathWrapper));
        }

        public string Serialize(CAssigneeRuleDepExpressionVO valueObject)
        {
            if (valueObject == null)
            {
                return null;
            }

            if (valueObject.IsEmptyValue)
            {
                return String.Empty;
            }

            return valueObject.Expression.Value;
        }

        private static PrireNor.PL.Entities.PrireNorObjects.Entities.Entity GetAppEntityFromTask(Task ownerTask, IPersistenceManager persistenceManager)
        {
            return Commons.XPaths.Commons.CommonXPathUtil.GetApplicationContextEntity(ownerTask.Workflow.WorkflowClass, persistenceManager);
        }
    }
}
