/*
 * Hands out persistence managers and makes sure EntityBuilder.GetAssembly has run before any
 * manager is built. Two static fields hold the state: a flag recording whether the assembly step
 * has already run, and the environment type, which is read once when the class is first used. In
 * the DEVELOPMENT environment the assembly step runs on every request; elsewhere it runs only on
 * the first request. The kind of scope passed in decides which logging manager is returned, and
 * that manager is bound to the scope before it goes back to the caller.
 */
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;
using PrireNor.EntityManager.ClassGenerator;
using System;

namespace PrireNor.EntityManager.Persistence
{
    public class PersistenceManagerFactory
    {
        private static bool assemblynotgenerated = true;
        private static IBusinessEnvironmentService instance = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IBusinessEnvironmentService>.Service;
        /// <summary>
        /// Static initializers run in textual order, so instance is already assigned when this line
        /// calls it. The environment is fixed at first use of the class and is not read again.
        /// </summary>
        private static EnvironmentType currentEnvironment = instance.GetCurrentEnvironment().EnvType;

        public static PersistenceManager getPersistenceManager(object genericScope)
        {
            // Outside DEVELOPMENT this is true only on the first call, because the flag is then
            // cleared.
            if (assemblynotgenerated || currentEnvironment == EnvironmentType.DEVELOPMENT)
            {
                EntityBuilder.GetAssembly();
                assemblynotgenerated = false;
            }

            // This check runs after assembly generation, so a null scope still triggers
            // GetAssembly before the exception is thrown.
            if (genericScope == null)
            {
                throw new Exception("The GenericScope is null");
            }

            PersistenceManager persistenceManager;
            // Only an AdhocCaseScope gets the adhoc manager; every other non-null scope gets
            // PersistenceManagerLog.
            if (genericScope is PrireNor.EntityManager.ContextManager.AdhocCaseScope)
            {
                persistenceManager = new PrireNor.EntityManager.Persistence.AdhocPersistenceManagerLog();
            }
            else
            {
                persistenceManager = new PrireNor.ContextManager.PersistenceManagerLog();
            }

            persistenceManager.setGenericScope(genericScope);
            return persistenceManager;
        }

        public static PrireNor.EntityManager.EntityManager.Persistence.IPersistenceManagerPrivateServices getDefaultPersistenceManager()
        {
            // Calls GetAssembly on every call and leaves the static flag untouched.
            EntityBuilder.GetAssembly();
            return new PersistenceManagerEM();
        }
    }
}
