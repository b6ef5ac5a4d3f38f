/*
 * Converts policy-rule LOBs between UTF-8 byte arrays and CPolicyRuleDepVO objects. Deserialize
 * decodes the bytes and parses them as XML, and a Model loads the whole document while recording
 * problems in the caller's errorList. The value object then wraps that model. When the list holds
 * entries afterwards, every entry gets an Information naming the rule code and null is returned.
 * Serialize rebuilds the XML through PolicyRuleParser.BuildXmlCode and encodes it as UTF-8.
 */
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.PolicyRuleItem;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.VOs;
using PrireNor.PL.Entities.Interfaces;
using System;
using System.Text;
using System.Xml;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.Validations.Advise;
using System.IO;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.ManagerVO
{
    public class CPolicyRuleDepManagerVO :
       IValueObjectManager<RuleCode, CPolicyRuleDepVO, byte[]>
    {
        #region Interface Implementation
        public CPolicyRuleDepVO Deserialize(RuleCode businessEntity, byte[] valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            String str = String.Empty;
            var utf8Encoding = new UTF8Encoding();
            if (valueLob == null)
            {
                return null;
            }

            str = utf8Encoding.GetString(valueLob);
            var information = new Information();
            information.Name = String.Format(PrirenorObjectsErrorMessages.PolicyRuleDep_Information, businessEntity.idBAPRuleCode);
            CPolicyRuleDepVO result = this.LoadRule(str, persistenceManager, errorList);

            // Any entry counts, including ones present before the call, so a non-empty list on
            // entry also yields null.
            if (errorList.Count > 0)
            {
                this.SetInformation(errorList, information);
            }

            return errorList.Count > 0 ? null : result;
        }
        public byte[] Serialize(CPolicyRuleDepVO valueObject)
        {
            if (valueObject == null)
            {
                return null;
            }
            String code = PolicyRuleParser.BuildXmlCode(valueObject);
            var utf8Encoding = new UTF8Encoding();
            return utf8Encoding.GetBytes(code);
        }

        #endregion

        private CPolicyRuleDepVO LoadRule(String code, IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            var xmlDoc = new XmlDocument();
            // With no resolver the parser does not fetch external DTDs or entities named in the
            // stored XML.
            xmlDoc.XmlResolver = null;
            var strReader = new System.IO.StringReader(code);
            xmlDoc.Load(strReader);
            var model = new Model(persistenceManager, errorList);
            // The model is given the full document rather than a chosen node, and the value object
            // keeps the same model instance.
            model.LoadRule(xmlDoc);
            var ruleVO = new CPolicyRuleDepVO(model);
            return ruleVO;
        }

        #region Information

        private void SetInformation(AdviseDictionary errorList, Information information)
        {
            // Overwrites InnerAdvise on every advise in the list, including earlier ones.
            foreach (IAdvise advise in errorList.Values)
            {
                advise.InnerAdvise = information;
            }
        }

        #endregion
    }
}
