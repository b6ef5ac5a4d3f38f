/*
 * Contract for getting a named AppLockObject, with an optional wait time that defaults to 0.
 */
using Prirenor.DA.AppTablesSchema;

namespace Prirenor.DA
{
    public interface IAppLockManager
    {
        AppLockObject GetLock(string lockName, int waitTime = 0);
    }
}
