using System.Data;

namespace PrireNor.BL.Archiving
{
    /// <summary>
    /// The transition trail of a case (072's CWFEQuery reads it from the data log facade).
    /// </summary>
    public interface ITrailInfoFacade
    {
        DataTable GetTrailInfo(int idCase);
    }
}
