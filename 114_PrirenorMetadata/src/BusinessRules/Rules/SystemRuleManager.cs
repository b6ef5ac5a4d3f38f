using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.BusinessRules.Rules
{
    /// <summary>
    /// Looks up the built-in rules by name: "True" and "False" (081's CRuleManager, the render flags),
    /// the assignation rules of 062's CAssignationRule under "Assignation" plus the name of 070's
    /// EInternalRule member, and the default rule family. Their fixed guids are not in the tree: the
    /// values below are this build's, and 099's system metadata (BR_Rule, BR_RuleFamily) holds the
    /// same objects under the same ids, so the catalog knows each rule that is looked up by guid.
    /// </summary>
    public static class SystemRuleManager
    {
        private static readonly Dictionary<string, SystemRule> _rules = Table(
            new SystemRule("False", new Guid("d1f76276-c906-4aa0-a1b7-6ec258e88f08")),
            new SystemRule("True", new Guid("c3521c5f-94c2-48d0-97d7-dd0784b58503")),
            new SystemRule("AssignationCurrentAssignee", new Guid("7afe47b9-8cb1-4e07-b9a1-0a38e2c6fc54")),
            new SystemRule("AssignationCurrentAssigneeBoss", new Guid("32a75a84-1df2-4f96-957a-070c03566aa3")),
            new SystemRule("AssignationCurrentAssigneeBoss_Level2", new Guid("d4614d2c-7121-4542-8b04-b5c820c9e5ed")),
            new SystemRule("AssignationCurrentAssigneeBoss_Level3", new Guid("09b0ca44-e036-408a-8bdb-3dc8dcc7999f")),
            new SystemRule("AssignationCurrentAssigneeBoss_Level4", new Guid("02b52209-ec64-4c81-8898-8212c6a6dd94")),
            new SystemRule("AssignationCurrentAssigneeBoss_Level5", new Guid("81cc1518-d3ed-4cf6-abde-aa0d6ff68da9")),
            new SystemRule("AssignationCurrentAssigneeBoss_Level6", new Guid("6a1c0c4f-252e-4626-8e01-e2c4b87f78c2")),
            new SystemRule("AssignationCurrentAssigneeBoss_Level7", new Guid("2d27a4fd-2e6e-445a-9ddf-022c3252bf02")),
            new SystemRule("AssignationCurrentAssigneeBoss_Level8", new Guid("8e263911-e7a9-4be2-b072-5a8070e04762")),
            new SystemRule("AssignationCurrentAssigneeBoss_Level9", new Guid("e2ac76e7-6538-4528-bb63-6ff184f508f5")),
            new SystemRule("AssignationCurrentAssigneeBoss_Level10", new Guid("8cab08a7-ac45-464d-b6ac-0d3b3120ae59")),
            new SystemRule("AssignationRadicator", new Guid("cc0bd4bd-9ae4-4a72-852d-dd6e978c5858")),
            new SystemRule("DefaultPrirenorFamily", new Guid("b17c02b1-3e80-4d9e-9424-a33e1dc4775b")));

        private static Dictionary<string, SystemRule> Table(params SystemRule[] rules)
        {
            var table = new Dictionary<string, SystemRule>(StringComparer.OrdinalIgnoreCase);
            foreach (SystemRule rule in rules)
            {
                table.Add(rule.Name, rule);
            }
            return table;
        }

        public static SystemRule Get(string name)
        {
            SystemRule rule;
            if (!_rules.TryGetValue(name, out rule))
                throw new KeyNotFoundException(string.Format("The system rule '{0}' is not known.", name));
            return rule;
        }

        /// <summary>
        /// The guid of the default rule family, kept in the same table under "DefaultPrirenorFamily".
        /// </summary>
        public static Guid GetGuidDefaultFamily()
        {
            return Get("DefaultPrirenorFamily").RuleGuid;
        }

        /// <summary>
        /// True when the guid is one of the assignation system rules, kept in the same table under
        /// names starting with "Assignation".
        /// </summary>
        public static bool IsSystemRuleAssignation(Guid guidRule)
        {
            foreach (SystemRule rule in _rules.Values)
            {
                if (rule.RuleGuid == guidRule && rule.Name.StartsWith("Assignation", StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }
    }
}
