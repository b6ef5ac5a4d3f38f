/*
 * Contract shared by MainLoader and the AbstractLoader subclasses: a blocking Load, a
 * task-returning LoadAsync, a LoadingType and a status snapshot.
 */
using System.Threading.Tasks;
using System.Web;

using Prirenor.WarmUp.Status;

namespace Prirenor.WarmUp.Loaders
{
    public interface ILoader
    {
        ELoadingType LoadingType { get; }

        void Load(HttpServerUtility Server);

        Task LoadAsync(HttpServerUtility Server);

        LoaderStatus Status();
    }
}
