namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.ManagerVOs
{
    /// <summary>
    /// System entities a boolean expression can point at (the idSystemEntity it stores).
    /// The members follow the order the callers name them.
    /// </summary>
    public enum SystemEntityType
    {
        User = 1,
        Location = 2,
        Area = 3,
        Role = 4,
        Skill = 5,
        OrgPosition = 6,
        WorkingTimeSchema = 7,
        WorkListProcessType = 8,
        Organization = 9,
        BaTimeZone = 10,
        Language = 11
    }
}
