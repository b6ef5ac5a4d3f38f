/*
 * Supplies the tag schema for policy rules: Type reports Objects.PolicyRule, and each read of
 * Definition builds a new ER.Schema named by Definitions.PolicyRule from nine tag definitions, an
 * empty index list, Version and a new I18NDefinition. Nothing is cached, so every read allocates
 * new lists and a new Schema.
 */
using System.Collections.Generic;
using Prirenor.Catalog;
using ER = Prirenor.Catalog.Tags.Entities;
using Prirenor.Catalog.Tags.Entities;

using Prirenor.MD.Schemas.Schemas;

namespace Prirenor.MD.Schemas.Initialization
{
    /// <summary>
    /// Define structurs of Policy Rule
    /// </summary>
    internal class PolicyRuleRegister : IRegister
    {
        #region Initialization

        /// <summary>
        /// Element type
        /// </summary>
        public Objects Type
        {
            get { return Objects.PolicyRule; }
        }

        /// <summary>
        /// Tag definition
        /// </summary>
        public ER.Schema Definition
        {
            get
            {
                // Six reference tags and three dynamic references are listed. The rooted paths
                // cover Documentation, Contexts, and the Definition Ids of both
                // ExecutionStatements and ElseExecutionStatements under RuleCode. Three paths
                // begin with // and name no PolicyRule root: Function/IdFunction, Definition/Id
                // and Element/Entity/Id under any Argument. DecisionTableRegister uses the last
                // two of these paths under other GUIDs.
                List<ER.TagDefinition> tagDefinitions = new List<ER.TagDefinition>
                {
                    new ER.TagReference(new System.Guid("282A2576-6233-4DDD-8D40-5DD2C4F13ACF"), "PolicyRuleDocumentationReference", "PolicyRule/Documentation/Id"),
                    new ER.TagReference(new System.Guid("1D8EB344-6FB5-44FC-9270-E093B89BB3CD"), "PolicyRuleContextReferenceTag", "PolicyRule/Contexts/Context/Id"),
                    new ER.TagReference(new System.Guid("F6C49BED-BBD8-4EA8-A594-450451E7655C"), "PolicyRuleExecStatsDefinitionIdReferenceTag", "PolicyRule/RuleCode/ExecutionStatements/ExecutionStatement/Definition/Id"),
                    new ER.TagReference(new System.Guid("D72CFBCF-019E-4777-A470-B11708A18CBC"), "policyRuleElseExecStatsDefinitionIdReferenceTag", "PolicyRule/RuleCode/ElseExecutionStatements/ExecutionStatement/Definition/Id"),
                    new ER.TagDynamicReference(new System.Guid("65BEE010-F996-44F7-BE2C-8B3F1760CE74"), "policyRuleExecStatsCondFunction", "//Argument/Function/IdFunction"),
                    new ER.TagDynamicReference(new System.Guid("CB609684-C104-4496-B62A-A526BBB23EB1"), "policyRuleExecStatsCondFunctionEntityValue", "PolicyRule/RuleCode/Conditions/Condition/Arguments/Argument/Element/EntityValue"),
                    new ER.TagDynamicReference(new System.Guid("35AFF08E-4C04-42C0-B769-17DC828712DF"), "policyRulePolicyVersion", "PolicyRule/Item/GuidPolicyVersion"),
                    new ER.TagReference(new System.Guid("904FDF0F-3D11-4FF6-AA51-15C81B0D3A48"), "PolicyRuleDefinitionRelReferenceTag", "//Argument/Definition/Id"),
                    new ER.TagReference(new System.Guid("DE70C9DF-1F49-4E2D-A676-652515A80C11"), "PolicyRuleEntityRelReferenceTag", "//Argument/Element/Entity/Id")
                };
                List<ER.IndexDefinition> indexDefinitions = new List<ER.IndexDefinition>
                {
                };


                // Version is read from the property below, so changing it changes the version in
                // every Schema this getter returns.
                return new ER.Schema(Definitions.PolicyRule, tagDefinitions, indexDefinitions, Version, new ER.I18NDefinition());
            }
        }

        /// <summary>
        /// Schema version is 0
        /// </summary>
        public int Version
        {
            get { return 0; }
        }
        #endregion
    }
}
