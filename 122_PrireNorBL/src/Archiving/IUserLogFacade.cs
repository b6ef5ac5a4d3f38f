using System.Data;

namespace PrireNor.BL.Archiving
{
    /// <summary>
    /// The administration log of a user (042's log manager, 072's user handler).
    /// </summary>
    public interface IUserLogFacade
    {
        DataTable GetUserAdminLog(int idUser);
    }
}
