/*
 * Declares one check of whether an import succeeded.
 */
namespace PrireNor.Web.Interfaces.Deploy
{
    public interface IDeployManager
    {
        bool IsSuccesfullImport();
    }
}
