using System;

namespace Prirenor.Metadata.BusinessRules.Rules
{
    /// <summary>
    /// The guids of the built-in assignation rules (062's CAssignationRule: current assignee, the
    /// current assignee's boss at levels 1 to 10, the radicator), read from SystemRuleManager's table
    /// under "Assignation" plus the name of 070's EInternalRule member, so that
    /// SystemRuleManager.IsSystemRuleAssignation knows them.
    /// </summary>
    public partial class SystemRule
    {
        public static Guid CURRENT_ASSIGNEE_GUID => AssignationGuid("CurrentAssignee");

        public static Guid CURRENT_ASSIGNEE_BOSS_GUID => AssignationGuid("CurrentAssigneeBoss");

        public static Guid CURRENT_ASSIGNEE_BOSS_LEVEL2_GUID => AssignationGuid("CurrentAssigneeBoss_Level2");

        public static Guid CURRENT_ASSIGNEE_BOSS_LEVEL3_GUID => AssignationGuid("CurrentAssigneeBoss_Level3");

        public static Guid CURRENT_ASSIGNEE_BOSS_LEVEL4_GUID => AssignationGuid("CurrentAssigneeBoss_Level4");

        public static Guid CURRENT_ASSIGNEE_BOSS_LEVEL5_GUID => AssignationGuid("CurrentAssigneeBoss_Level5");

        public static Guid CURRENT_ASSIGNEE_BOSS_LEVEL6_GUID => AssignationGuid("CurrentAssigneeBoss_Level6");

        public static Guid CURRENT_ASSIGNEE_BOSS_LEVEL7_GUID => AssignationGuid("CurrentAssigneeBoss_Level7");

        public static Guid CURRENT_ASSIGNEE_BOSS_LEVEL8_GUID => AssignationGuid("CurrentAssigneeBoss_Level8");

        public static Guid CURRENT_ASSIGNEE_BOSS_LEVEL9_GUID => AssignationGuid("CurrentAssigneeBoss_Level9");

        public static Guid CURRENT_ASSIGNEE_BOSS_LEVEL10_GUID => AssignationGuid("CurrentAssigneeBoss_Level10");

        public static Guid RADICATOR_GUID => AssignationGuid("Radicator");

        private static Guid AssignationGuid(string internalRuleName)
        {
            return SystemRuleManager.Get("Assignation" + internalRuleName).RuleGuid;
        }
    }
}
