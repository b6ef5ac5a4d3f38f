/*
 * Registers the RuleTable kind at version 0, with a Schema on Definitions.RuleTable that carries
 * nine tags and no indexes. Rooted paths cover the table's contexts, the Definition Ids of its
 * execution and else-execution statements, function Ids and an entity value inside rule codes, and
 * the policy version. Two paths beginning with // match Argument nodes at any depth. Each tag has
 * a hard-coded Guid, so every read of Definition returns the same ids.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.MD.Schemas.Schemas;

namespace Prirenor.MD.Schemas.Initialization
{
    class RuleTableRegister : IRegister
    {
        /**************************** IRegister methods ****************************/
        #region IRegister

        public Objects Type
        {
            get { return Objects.RuleTable; }
        }

        public Schema Definition
        {
            get
            {
                List<TagDefinition> tags = new List<TagDefinition>();

                //Add definition index elements

                //Context definition reference tag
                TagDefinition ruleTableContextReferenceTag = new TagReference(new Guid("B5858FC2-1984-4BC5-91E7-2A7B803D1F71"), "RuleTableContextReferenceTag", @"RuleTable/Contexts/Context/Id");
                // TagReference on RuleTable/Contexts/Context/Id, mirroring the context tag in
                // PreconditionRegister.
                tags.Add(ruleTableContextReferenceTag);

                //Rule Execution Statements for "Then" Definition Reference Tag
                TagDefinition ruleTableExecStatsDefinitionIdReferenceTag = new TagReference(new Guid("C7785B34-24A2-4E0F-A81C-3A19B6A5D933"), "RuleTableExecStatsDefinitionIdReferenceTag", @"RuleTable/RuleCodes/RuleCode/ExecutionStatements/ExecutionStatement/Definition/Id");
                // This tag differs from the next only in ExecutionStatements versus
                // ElseExecutionStatements, so between them both branches of a rule code are
                // covered.
                tags.Add(ruleTableExecStatsDefinitionIdReferenceTag);

                //Rule Execution Statements for "Else" Definition Reference Tag
                TagDefinition ruleTableElseExecStatsDefinitionIdReferenceTag = new TagReference(new Guid("E8B7F0D8-D9A7-499B-9780-172E373FCF45"), "RuleTableElseExecStatsDefinitionIdReferenceTag", @"RuleTable/RuleCodes/RuleCode/ElseExecutionStatements/ExecutionStatement/Definition/Id");
                // The else branch still uses ExecutionStatement as its child node name.
                tags.Add(ruleTableElseExecStatsDefinitionIdReferenceTag);

                //Context definition reference for condition
                TagDefinition ruleTableCondFunction = new TagDynamicReference(new Guid("47731AC3-4F4A-4280-A6BE-5D55EFF88815"), "ruleTableCondFunction", @"RuleTable/RuleCodes/RuleCode/Conditions/Condition/Arguments/Argument/Function/IdFunction");
                // Function ids in conditions are reached through Arguments/Argument. The execution
                // statement path below has no plural Arguments wrapper.
                tags.Add(ruleTableCondFunction);

                //Context definition reference for execution statement
                TagDefinition ruleTableExecStatsCondFunction = new TagDynamicReference(new Guid("2981E04D-E296-4B0B-A1D0-B6F388D7FA14"), "ruleTableExecStatsCondFunction", @"RuleTable/RuleCodes/RuleCode/ExecutionStatements/ExecutionStatement/Argument/Function/IdFunction");
                // This path goes from ExecutionStatement straight to Argument with no Arguments
                // node, so it matches only that layout.
                tags.Add(ruleTableExecStatsCondFunction);

                //Entity value for execution statement condition tag
                TagDefinition ruleTableExecStatsCondFunctionEntityValue = new TagDynamicReference(new Guid("A77348E7-9991-4879-B0DF-63A909D94F3D"), "ruleTableExecStatsCondFunctionEntityValue", @"RuleTable/RuleCodes/RuleCode/Conditions/Condition/Arguments/Argument/Element/EntityValue");
                // The path reads EntityValue under
                // Conditions/Condition/Arguments/Argument/Element, which lies inside the condition
                // branch of a rule code.
                tags.Add(ruleTableExecStatsCondFunctionEntityValue);

                //Policy version id
                TagDefinition ruleTablePolicyVersion = new TagDynamicReference(new Guid("3D28A00A-4630-4745-896C-F8568B59FB04"), "ruleTablePolicyVersion", @"RuleTable/Item/GuidPolicyVersion");
                // TagDynamicReference on RuleTable/Item/GuidPolicyVersion, paired with the policy
                // version tag in PreconditionRegister.
                tags.Add(ruleTablePolicyVersion);

                //Relative tag for definition argument
                TagDefinition relativeRuleTableDefinitionReferenceTag = new TagReference(new Guid("1C72C610-9C21-4C01-BBCB-EB680389C6F7"), "RuleTableDefinitionRelativeReferenceTag", @"//Argument/Definition/Id");
                // Shares //Argument/Definition/Id with PreconditionRegister's relative tag but
                // keeps its own Guid and name.
                tags.Add(relativeRuleTableDefinitionReferenceTag);

                //Relative tag for entity argument
                TagDefinition relativeRuleTableRelativeEntityReferenceTag = new TagReference(new Guid("DEC797CE-4A6C-4897-AAB4-F57D931B513A"), "RuleTableRelativeEntityReferenceTag", @"//Argument/Element/Entity/Id");
                // Covers Entity/Id below any Argument's Element; no relative tag for EntityValue
                // is added in this class.
                tags.Add(relativeRuleTableRelativeEntityReferenceTag);

                //Add definition index
                List<IndexDefinition> Indexes = new List<IndexDefinition>();

                // Indexes is left empty, so the nine tags are the Schema's only content besides
                // its definition and version.
                return new Schema(Schemas.Definitions.RuleTable, tags, Indexes, Version, new I18NDefinition());
            }
        }

        public int Version
        {
            // This 0 is also the version passed into the Schema above.
            get { return 0; }
        }

        #endregion
        /**************************** End IRegister methods ************************/
    }
}
