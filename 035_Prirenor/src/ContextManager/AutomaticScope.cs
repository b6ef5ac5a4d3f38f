using System.IO;
using PrireNor.EntityManager.Persistence;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.Util;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.ContextManager
{
    /// <summary>
    /// This scope is used for automatic activities
    /// </summary>
    class AutomaticScope : Scope
    {
        /// <summary>
        /// Gets or sets the identifier of the activity.
        /// </summary>
        /// <value>
        /// The identifier of the activity.
        /// </value>
        internal int IdTask { get; private set; }

        public override EScopeType ScopeType
        {
            get { return EScopeType.AUTOMATIC; }
        }

        /// <summary>
        /// Constructor used for serialization
        /// </summary>
        /// <param name="idScope">The identifier scope.</param>
        private AutomaticScope(long idScope)
            : base(idScope)
        {
            // -1 marks a task id that the serialized stream did not supply.
            IdTask = -1;
            _scopeManager.addToOperationalCache(this);
        }


        /// <summary>
        ///  Constructor
        /// </summary>
        /// <param name="idScope">The identifier scope.</param>
        /// <param name="scopeDefinition">The scope definition.</param>
        /// <param name="parentScope">The parent scope.</param>
        /// <param name="idTask">The identifier task.</param>
        internal AutomaticScope(long idScope, ScopeDefinition scopeDefinition, IScopeable parentScope, int idTask)
            : base(idScope, scopeDefinition, parentScope)
        {
            IdTask = idTask;
            _scopeManager.addToOperationalCache(this);
        }

        /// <summary>
        /// Ndeserializes the specified in stream.
        /// </summary>
        /// <param name="inStream">The in stream.</param>
        /// <param name="idScope">The scope identifier.</param>
        /// <returns></returns>
        internal static IScopeable Ndeserialize(BAObjectInputStream inStream, long idScope)
        {
            var result = new AutomaticScope(idScope);
            result.Deserialize(inStream);
            return result;
        }

        /// <summary>
        /// Deserializes a serialized Scope 
        /// </summary>
        /// <param name="inStream">Inputstrem for serialized Scope</param>
        protected internal override void Deserialize(BAObjectInputStream inStream)
        {
            try
            {
                base.Deserialize(inStream);
                // The task id is read only if bytes remain, so streams written without it still
                // deserialize and keep -1.
                if(inStream.available() > 0)
                {
                   IdTask = inStream.readInt();
                }
            }
            catch (IOException ex)
            {
                throw new BASerializationException(ex);
            }
        }

        private IScopeManager _scopeManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service;

        /// <summary>
        /// Gets the persistent manager.
        /// </summary>
        /// <returns></returns>
        protected internal override PersistenceManager GetPersistenceManager()
        {
            // This goes through the base entity, so it loads or creates that entity just to obtain
            // its persistence manager.
            return getBaseEntity().getPersistenceManager();
        }
    }
}
