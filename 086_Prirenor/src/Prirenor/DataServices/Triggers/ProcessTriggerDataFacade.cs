/*
 * Stores and reads process trigger registers and their entity entries through the persistence
 * manager inherited from BaseDataFacade. Creating a register draws integer ids from a key
 * generator for the register and for each entry, then writes the register first and each entry
 * linked to it afterwards. Lookups match enabled registers only, and the entry lookup attaches
 * each entry's register with a separate query. Disabling a case's registers sets their Enabled
 * flag to 0 and updates them one row at a time.
 */
using System;
using Prirenor.BusinessEntities.Triggers;
using System.Collections.Generic;
using Prirenor.Persistence;
using System.Linq;
using Prirenor.DA.Defs;
using Prirenor.Persistence.Parameter;
using Prirenor.Interfaces.Persistence;
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.DataServices.Triggers
{
    /// <summary>
    /// This class contains all functionality related to task triggers
    /// </summary>
    public class ProcessTriggerDataFacade : BaseDataFacade
    {
         #region Instance variables

        /// <summary>
        /// Key generator component
        /// </summary>
        private IKeyGenerator _keyGenerator;

        /// <summary>
        /// Resolves the generator on every read: the one given to the constructor if it is not
        /// null, otherwise the global service. CustomDataContext passes null, so instances it
        /// creates always use the global service.
        /// </summary>
        private IKeyGenerator KeyGenerator
        {
            get
            {
                return _keyGenerator ?? GlobalLazyComponentForLegacyCode<IKeyGenerator>.Service;
            }
        }

        #endregion Instance variables

        #region Constructor

        internal ProcessTriggerDataFacade(
            IPersistenceManager persistenceManager,
            CustomDataContext parentDataContext,
            IKeyGenerator keyGenerator)
            : base(persistenceManager, parentDataContext)
        {
            this._keyGenerator = keyGenerator;
        }

        #endregion Constructor

        #region Methods

        #region Process trigger register

        /// <summary>
        /// Creates a new processTriggerEventRegister
        /// </summary>
        /// <param name="processTriggerEventRegister"></param>
        public void CreateProcessTriggerRegister(ProcessTriggerRegister processTriggerEventRegister)
        {
            try
            {
                // Convert.ToInt32 turns the generated key into an int and throws OverflowException
                // when the value does not fit.
                processTriggerEventRegister.IdProcessTriggerRegister = Convert.ToInt32(KeyGenerator.GetKey("PROCESSTRIGGERREGISTER"));
                // The register is written before its entries so that each entry can copy its new
                // id. No transaction is begun here, so if an entry fails, the register and any
                // earlier entries stay written unless the caller opened a transaction.
                _persistenceManager.Create(processTriggerEventRegister);
                // A null entry collection throws after the register has already been created. An
                // empty collection writes only the register.
                foreach (var item in processTriggerEventRegister.ProcessTriggerRegisterEnt)
                {
                    item.IdProcessTriggerRegisterEnt = Convert.ToInt32(KeyGenerator.GetKey("PROCESSTRIGGERREGISTERENT"));
                    item.IdProcessTriggerRegister = processTriggerEventRegister.IdProcessTriggerRegister;
                    _persistenceManager.Create(item);
                }
            }
            catch (OverflowException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Updatess a processTriggerEventRegister
        /// </summary>
        /// <param name="processTriggerEventRegister"></param>
        public void UpdateProcessTriggerRegister(ProcessTriggerRegister processTriggerEventRegister)
        {
            _persistenceManager.Update(processTriggerEventRegister);
        }

        /// <summary>
        /// Gets the process triggers event
        /// </summary>
        /// <param name="guidEntity">The unique identifier entity.</param>
        /// <param name="surrogateKeyValue">The surrogate key value.</param>
        /// <returns>returns an enumeration of process trigger register ent</returns>
        public List<ProcessTriggerRegisterEnt> GetProcessTriggersEvent(Guid guidEntity, long surrogateKeyValue)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@guidEntity", EDataType.Guid, 0, guidEntity));
            parameters.Add(new VisionParameter("@surrogateKeyValue", EDataType.BigInt, 8, surrogateKeyValue));

            // The filter also tests ProcessTriggerRegister.Enabled, so it matches only entries
            // whose register is enabled.
            var registerEnt = _persistenceManager.Query<ProcessTriggerRegisterEnt>(
                "GuidEntity = @guidEntity AND IdSurrogateKey = @surrogateKeyValue AND ProcessTriggerRegister.Enabled = 1",
                parameters);

            // Runs one extra query per entry to attach its register, and FirstOrDefault leaves the
            // property null when no row matches. The id is an int, so concatenating it into the
            // filter yields plain digits.
            foreach (var item in registerEnt)
            {
                item.ProcessTriggerRegister = _persistenceManager.Query<ProcessTriggerRegister>(
                                                     "IdProcessTriggerRegister = " + item.IdProcessTriggerRegister)
                                                     .FirstOrDefault();
            }

            return registerEnt;
        }

        /// <summary>
        /// Gets the process trigger register.
        /// </summary>
        /// <param name="idCase">The unique identifier case.</param>
        /// <param name="guidTask">The unique identifier task.</param>
        /// <returns></returns>
        public ProcessTriggerRegister GetProcessTriggerRegister(int idCase, Guid guidTask)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idCase", EDataType.Int, 0, idCase));
            parameters.Add(new VisionParameter("@guidTask", EDataType.Guid, 0, guidTask));

            // Returns only the first enabled register for the given case and task, even when
            // several rows match.
            return _persistenceManager.LoadFirst<ProcessTriggerRegister>(
                "idCase = @idCase AND guidTask = @guidTask AND Enabled = 1",
                parameters);
        }

        /// <summary>
        /// Disables all registers by case.
        /// </summary>
        /// <param name="idCase">The unique identifier case.</param>
        public void DisableAllRegistersByCase(int idCase)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idCase", EDataType.Int, 0, idCase));
            // Only enabled registers are loaded, so a second call for the same case finds none and
            // updates nothing.
            var triggers = _persistenceManager.Query<ProcessTriggerRegister>("idCase = @idCase AND Enabled = 1", parameters);

            foreach (var trigger in triggers)
            {
                // Each register is updated on its own. Since no transaction is begun here, a
                // failure partway through leaves the earlier registers already disabled.
                trigger.Enabled = 0;
                _persistenceManager.Update(trigger);
            }
        }

        #endregion Process trigger register

        #endregion Methods
    }
}
