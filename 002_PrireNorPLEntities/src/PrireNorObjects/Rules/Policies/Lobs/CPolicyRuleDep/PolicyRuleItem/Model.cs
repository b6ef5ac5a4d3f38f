/*
 * Builds an in-memory policy rule from its XML form: a list of conditions with an operator that
 * combines them, a list of statements to execute, and an optional list of else statements.
 * LoadRule walks the document by position and hands each condition node and statement node to a
 * loader for its type. Each loader gets an empty item from a factory and fills it through
 * AbstractUtil. When an argument refers to a metadata entity with an id from 1 to 9999, its
 * numeric value is looked up through the persistence manager and replaced by a wrapper around the
 * loaded object. Failed lookups are added to the error list instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem.SystemEntities;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem.Parsers;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.PolicyRuleItem.Interfaces;
using PrireNor.PL.Entities.Util.Rules;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.PolicyRuleItem
{
    public class Model
    {
        /// <summary>
        /// Null until LoadRule runs; the properties hand out these list objects themselves, so
        /// CPolicyRuleDepVO and any caller share them and can change them.
        /// </summary>
        private List<IConditionItem> _conditions;
        private List<IExecutionStatementItem> _executionStatements;
        /// <summary>
        /// Set only when the rule XML has an else element; otherwise it keeps its earlier value,
        /// which is null on a fresh instance.
        /// </summary>
        private List<IExecutionStatementItem> _elseExecutionStatements;
        /// <summary>
        /// Integer read from the operator attribute of the conditions element; 0 until LoadRule
        /// runs.
        /// </summary>
        private int _conditionsOperator;

        /// <summary>
        /// Per instance; the loaders below use the persistence manager and error list passed to
        /// this instance's constructor.
        /// </summary>
        private IPersistenceManager _persistenceManager;

        /// <summary>
        /// Collects the errors from AbstractUtil calls and from system entity lookups; a missing
        /// entity or an unsupported entity source is recorded here rather than thrown.
        /// </summary>
        private AdviseDictionary _errorList;

        public List<IConditionItem> Conditions
        {
            get
            {
                return _conditions;
            }
        }

        public List<IExecutionStatementItem> ExecutionStatements
        {
            get
            {
                return _executionStatements;
            }
        }

        public List<IExecutionStatementItem> ElseExecutionStatements
        {
            get
            {
                return _elseExecutionStatements;
            }
        }

        public int ConditionsOperator { get { return _conditionsOperator; } }

        /// <summary>
        /// Only stores the dependencies; nothing is parsed until LoadRule is called.
        /// </summary>
        public Model(IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            _persistenceManager = persistenceManager;
            _errorList = errorList;
        }

        /// <summary>
        /// The document's first node must be the root, with the conditions element as its first
        /// child and the statements element as its second, which is the order BuildXmlCode writes.
        /// The else element is found by name, and its first child holds the else statements. A
        /// missing positional node comes back as null from the indexer, and the next attribute or
        /// child access on it then throws.
        /// </summary>
        public void LoadRule(XmlDocument xmlDoc)
        {
            XmlNode stringXml = xmlDoc.ChildNodes[0];
            XmlNode conditionsNode = stringXml.ChildNodes[0];
            XmlNode executionsNode = stringXml.ChildNodes[1];
            int conditionsOperator = LoadConditionsOperator(conditionsNode);
            List<IConditionItem> conditions = LoadConditions(conditionsNode);
            List<IExecutionStatementItem> executionStatements = LoadExecutionStatements(executionsNode);

            XmlNode elseStatementsNode = stringXml.SelectSingleNode("else");

            if (elseStatementsNode != null)
            {
                XmlNode executionsElseNode = elseStatementsNode.ChildNodes[0];
                List<IExecutionStatementItem> executionElsStatements = LoadExecutionStatements(executionsElseNode);
                _elseExecutionStatements = executionElsStatements;
            }

            // The operator, conditions and statements are assigned only after all three have
            // loaded, so an exception during loading leaves those three fields unchanged.
            _conditionsOperator = conditionsOperator;
            _conditions = conditions;
            _executionStatements = executionStatements;
        }

        /// <summary>
        /// Loads every child of the conditions element in document order; an element with no
        /// children gives an empty list.
        /// </summary>
        private List<IConditionItem> LoadConditions(XmlNode conditionsNode)
        {
            List<IConditionItem> conditionsList = new List<IConditionItem>();

            foreach (XmlNode conditionNode in conditionsNode.ChildNodes)
            {
                IConditionItem currentCondition = LoadCondition(conditionNode);
                conditionsList.Add(currentCondition);
            }

            return conditionsList;
        }

        private void SetError(string strError)
        {
            IAdvise advise = new Error();
            advise.Name = strError;
            _errorList.Add(advise);
        }

        /// <summary>
        /// The factory supplies an empty item of the requested type and the matching loader fills
        /// it; for any type other than Normal or OneParameter, the factory's item is returned
        /// unfilled.
        /// </summary>
        private IConditionItem LoadCondition(XmlNode conditionNode)
        {
            EConditionType type = GetConditionType(conditionNode);
            IConditionItem condition = ConditionFactory.createCondition(type);

            switch (type)
            {
                case EConditionType.Normal:
                    condition = LoadNormalCondition((NormalConditionItem)condition, conditionNode);
                    break;
                case EConditionType.OneParameter:
                    condition = LoadOneParameterCondition((OneParameterConditionItem)condition, conditionNode, _errorList);
                    break;
            }

            return condition;
        }

        /// <summary>
        /// A missing conditionType attribute means Normal. Otherwise the integer text is cast
        /// straight to the enum, so a value with no matching case falls through LoadCondition's
        /// switch, and non-numeric text makes Convert.ToInt32 throw.
        /// </summary>
        private EConditionType GetConditionType(XmlNode conditionNode)
        {
            XmlAttribute attrib = conditionNode.Attributes["conditionType"];
            if (attrib == null) return EConditionType.Normal;
            return (EConditionType)Convert.ToInt32(attrib.Value);
        }

        /// <summary>
        /// Reads the first argument, the operator and the second argument from the node's first
        /// three children, in that order.
        /// </summary>
        private IConditionItem LoadNormalCondition(NormalConditionItem conditionVO, XmlNode conditionNode)
        {

            conditionVO.Argument1 = AbstractUtil.LoadArgument(conditionNode.ChildNodes[0], _persistenceManager, _errorList);
            conditionVO.Operator = AbstractUtil.LoadOperator(conditionNode.ChildNodes[1]);
            conditionVO.Argument2 = AbstractUtil.LoadArgument(conditionNode.ChildNodes[2], _persistenceManager, _errorList);
            // Only the second argument can be swapped for a system entity; the first keeps the
            // value AbstractUtil loaded.
            if (conditionVO.Argument2.RelatedEntity != null)
            {
                int idRelatedEntity = conditionVO.Argument2.RelatedEntity.Id;
                //Validation: Is is a Old Behavior or a System Entity
                if (idRelatedEntity >0 && idRelatedEntity < 10000 && conditionVO.Argument2.RelatedEntity.ContentType == (int)EntityContentType.Metadata)
                {
                    // The stored value must convert to an integer. For example, a value of 42 is
                    // looked up under the key "42". If found, Argument2.Value becomes a
                    // SystemEntityInstance holding 42 and the loaded object; if not, the original
                    // value stays and an error has been recorded.
                    int valueLob = Convert.ToInt32(conditionVO.Argument2.Value.Value);
                    IPrireNorSystemEntityInstance instanceOfRelatedEntity = ReturnCorrespondentSystemEntity(conditionVO.Argument2.RelatedEntity, _persistenceManager, valueLob.ToString(), _errorList);
                    ICustomValue customValue = null;
                    if (instanceOfRelatedEntity != null)
                    {
                        customValue = new SystemEntityInstance(valueLob, instanceOfRelatedEntity);
                        conditionVO.Argument2.Value = customValue;
                    }
                }
            }

            return conditionVO;
        }

        /// <summary>
        /// Maps the entity's Source text to a persistence type and the item class that wraps it.
        /// The match is exact and case-sensitive. A non-metadata entity or an unlisted source adds
        /// an error and returns null. Each case formats its own not-found message with the key
        /// before the lookup.
        /// </summary>
        private static IPrireNorSystemEntityInstance ReturnCorrespondentSystemEntity(Entity entity, IPersistenceManager persistenceManager, string valueLob, AdviseDictionary errorList)
        {
            //Is it a Metadata Entity?
            if (entity.ContentType != (int)EntityContentType.Metadata)
            {
                errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.PolicyRuleItemDep_EntityNotMetadata, entity.Source, valueLob)));
                return null;
            }
            switch (entity.Source)
            {
                //BEHAVIOR FOR CLASS OF AREAS
                case "AREA":
                    return GetSystemEntity<Area, AreaItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.PolicyRuleItemDep_AreaNotFoundError, valueLob));
                case "LOCATION":
                    return GetSystemEntity<Location, LocationItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.PolicyRuleItemDep_LocationNotFoundError, valueLob));
                case "ORGPOSITION":
                    return GetSystemEntity<OrganizationPosition, OrgPositionItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.PolicyRuleItemDep_OrgPositionNotFoundError, valueLob));
                case "ROLE":
                    return GetSystemEntity<Role, RolItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.PolicyRuleItemDep_RoleNotFoundError, valueLob));
                case "WFUSER":
                    return GetSystemEntity<Organizations.Data.User, WfUserItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.PolicyRuleItemDep_WfUserNotFoundError, valueLob));
                case "BATIMEZONE":
                    return GetSystemEntity<Organizations.TimeZone, BaTimeZoneItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.PolicyRuleItemDep_TimeZoneNotFoundError, valueLob));
                case "LGLANGUAGE":
                    return GetSystemEntity<Globalization.LocalizationLanguage, LanguageItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.PolicyRuleItemDep_LanguageNotFoundError, valueLob));
                case "ORG":
                    return GetSystemEntity<Organizations.Organization, OrgItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.PolicyRuleItemDep_OrganizationNotFoundError, valueLob));
                case "WORKINGTIMESCHEMA":
                    return GetSystemEntity<WorkingTimeSchema, WorkingTimeSchemaItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.PolicyRuleItemDep_WorkingTimeSchemaNotFoundError, valueLob));
                case "SKILL":
                    return GetSystemEntity<Skill, SkillItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.PolicyRuleItemDep_SkillNotFoundError, valueLob));
                default:
                    errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.PolicyRuleItemDep_ClassTypeNotImplementedError, entity.Source, valueLob)));
                    return null;
            }
        }

        /// <summary>
        /// Loads a TEntityType by the key text; if nothing is found, it records the supplied
        /// message and returns null. Otherwise TSystemEntity is built by reflection with the loaded
        /// object as its only constructor argument. TSystemEntity therefore needs a public
        /// constructor that takes that object and must implement IPrireNorSystemEntityInstance, or
        /// the creation or the cast throws at run time.
        /// </summary>
        private static IPrireNorSystemEntityInstance GetSystemEntity<TEntityType, TSystemEntity>(IPersistenceManager persistenceManager, string valueLob, AdviseDictionary errorList, string typeOfError)
            where TEntityType : class
            
        {
            TEntityType value = persistenceManager.Load<TEntityType>(valueLob, false);
            if (value == null) { errorList.Add(new Error(typeOfError)); return null; }
            return (IPrireNorSystemEntityInstance)Activator.CreateInstance(typeof(TSystemEntity), value);
        }

        /// <summary>
        /// A one-parameter condition holds only the argument and the operator, taken from the first
        /// two children; any third child is not read.
        /// </summary>
        private IConditionItem LoadOneParameterCondition(OneParameterConditionItem conditionVO, XmlNode conditionNode,AdviseDictionary errors)
        {
            conditionVO.Argument1 = AbstractUtil.LoadArgument(conditionNode.ChildNodes[0], _persistenceManager, errors);
            conditionVO.Operator = AbstractUtil.LoadOperator(conditionNode.ChildNodes[1]);
            return conditionVO;
        }

        /// <summary>
        /// The operator attribute is required: without it, the Value access throws
        /// NullReferenceException, and non-numeric text makes Convert.ToInt32 throw.
        /// </summary>
        public int LoadConditionsOperator(XmlNode conditionsNode)
        {
            return Convert.ToInt32(conditionsNode.Attributes["operator"].Value);
        }

        /// <summary>
        /// Used for both the main and the else statement lists; each child node becomes one
        /// statement, in document order.
        /// </summary>
        public List<IExecutionStatementItem> LoadExecutionStatements(XmlNode executionsNode)
        {
            List<IExecutionStatementItem> executionStatements = new List<IExecutionStatementItem>();

            foreach (XmlNode executionStatementNode in executionsNode.ChildNodes)
            {
                IExecutionStatementItem executionStatement = LoadExecutionStatement(executionStatementNode);

                executionStatements.Add(executionStatement);
            }

            return executionStatements;
        }



        /// <summary>
        /// Uses the persistence manager and error list of this instance.
        /// </summary>
        public IExecutionStatementItem LoadExecutionStatement(XmlNode executionStatementNode)
        {
            EExecutionStatementType type = getExecutionStatementType(executionStatementNode);
            IExecutionStatementItem executionStatement = ExecutionStatementFactory.CreateExecutionStatement(type);

            // When the type is neither Set nor Action, the factory's empty item is returned
            // unchanged.
            switch (type)
            {
                case EExecutionStatementType.Set:
                    executionStatement = LoadSetExecutionStatement((SetExecutionStatementItem)executionStatement, executionStatementNode, _errorList);
                    break;

                case EExecutionStatementType.Action:
                    executionStatement = LoadActionExecutionStatement((ActionExecutionStatement)executionStatement, executionStatementNode, _errorList);
                    break;
            }
            return executionStatement;
        }

        private SetExecutionStatementItem LoadSetExecutionStatement(SetExecutionStatementItem executionStatementItem, XmlNode executionStatementNode, AdviseDictionary errors)
        {
            // The definition comes from the first child and the value from the second, the same
            // order in which SetExecutionStatementParser writes them.
            executionStatementItem.Definition = AbstractUtil.LoadDefinition(executionStatementNode.ChildNodes[0], _persistenceManager, errors);
            executionStatementItem.Argument = AbstractUtil.LoadArgument(executionStatementNode.ChildNodes[1], _persistenceManager,errors);
            // Same substitution as for a normal condition's second argument: a metadata entity
            // with an id from 1 to 9999 has its integer value looked up and, if found, replaced by
            // a SystemEntityInstance.
            if (executionStatementItem.Argument.RelatedEntity != null)
            {
                int idRelatedEntity = executionStatementItem.Argument.RelatedEntity.Id;
                //Validation: Is is a Old Behavior or a System Entity
                if (idRelatedEntity > 0 && idRelatedEntity < 10000 &&
                    executionStatementItem.Argument.RelatedEntity.ContentType == (int)EntityContentType.Metadata)
                {
                    int valueLob = Convert.ToInt32(executionStatementItem.Argument.Value.Value);
                    // Errors go to the instance's list, the same list passed as the errors
                    // parameter used for the definition and argument.
                    IPrireNorSystemEntityInstance instanceOfRelatedEntity = ReturnCorrespondentSystemEntity(executionStatementItem.Argument.RelatedEntity, _persistenceManager, valueLob.ToString(), _errorList);
                    ICustomValue customValue = null;
                    if (instanceOfRelatedEntity != null)
                    {
                        customValue = new SystemEntityInstance(valueLob, instanceOfRelatedEntity);
                        executionStatementItem.Argument.Value = customValue;
                    }
                }
            }
            return executionStatementItem;
        }

        private ActionExecutionStatement LoadActionExecutionStatement(ActionExecutionStatement executionStatementItem, XmlNode executionStatementNode, AdviseDictionary errors)
        {
            // An action statement carries only a function, read from its first child.
            executionStatementItem.Function = AbstractUtil.LoadFunction(executionStatementNode.ChildNodes[0], _persistenceManager, errors);
            return executionStatementItem;
        }

        /// <summary>
        /// A missing executionStatementType attribute means Set, so statements written without the
        /// attribute load as Set statements; any other value is cast from the integer text.
        /// </summary>
        private static EExecutionStatementType getExecutionStatementType(XmlNode executionStatementNode)
        {
            XmlAttribute attrib = executionStatementNode.Attributes["executionStatementType"];
            if (attrib == null) return EExecutionStatementType.Set;
            return (EExecutionStatementType)Convert.ToInt32(attrib.Value);
        }
    }
}
