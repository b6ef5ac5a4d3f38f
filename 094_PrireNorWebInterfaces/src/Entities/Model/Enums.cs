/*
 * Response holds success or fail, and EnumCaseStateType starts MyActivities at zero.
 */
using PrireNor.Defs;

namespace PrireNor.Web.Interfaces.Entities.Model
{
    public enum Response
    {
        success, fail
    }

    public enum EnumCaseStateType
    {
        MyActivities = 0,
        MyPendings
    }
}
