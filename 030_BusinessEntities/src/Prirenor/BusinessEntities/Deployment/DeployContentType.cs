/*
 * Kinds of deployment content, numbered explicitly from 1 to 5.
 */
namespace Prirenor.BusinessEntities.Deployment
{
    public enum DeployContentType
    {
        Baseline = 1,
        MtdSubSetSource = 2,
        MtdPrireNorDiffs = 3,
        MtdEntDiffs = 4,
        SqlScriptSet = 5,
    }
   
}
