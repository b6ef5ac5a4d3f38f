namespace Prirenor.MD.Services.Organizations
{
    /// <summary>
    /// Links users to the stakeholders whose mapping rules they match.
    /// </summary>
    public interface IStakeholderHelper
    {
        /// <summary>
        /// Links the user to every stakeholder whose mapping rule the user matches.
        /// </summary>
        void LinkUserToStakeholder(int userId);
    }
}
