namespace Prirenor.Archiving
{
    /// <summary>
    /// What a process unit works on (a package of cases); passed to DoProcess. Carries no members
    /// of its own: each unit knows the concrete type it handles.
    /// </summary>
    public interface IProcessUnitInformation
    {
    }
}
