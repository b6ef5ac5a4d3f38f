using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon;
using Microsoft.Practices.Unity;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.Implementation.Mappers
{
    /// <summary>
    /// <para>Conversor a tipos de lifetime manger de Unity.</para>
    /// </summary>
    internal class UnityLifetimeManagerFactory
    {
        #region Fields
        /// <summary>
        /// <para>Conjunto de type para realizar la conversion</para>
        /// </summary>
        private Dictionary<LifetimeScopeType, ConcreteType> _concreteTypes;

        /// <summary>
        /// <para>Conjunto de type para realizar la conversion</para>
        /// </summary>
        private List<LifetimeManager> _allLifetimeManagers;

        #endregion

        #region Constructors

        /// <summary>
        /// <para>Creates a new instance of ILifetimeManagerFactory.</para>
        /// </summary>
        public UnityLifetimeManagerFactory()
        {
            this.InitializeTypes();
        }

        /// <summary>
        /// <para>Inicializa las conversiones de tipo.</para>
        /// </summary>
        private void InitializeTypes()
        {
            // Only these four scope kinds are mapped; any other LifetimeScopeType makes
            // GetLifetimeManager throw NotSupportedException.
            var types = new List<ConcreteType>
                                                         {
                                                             new ConcreteType() {EnumType = LifetimeScopeType.Transient, ClassType = typeof(TransientLifetimeManager)},
                                                             new ConcreteType() {EnumType = LifetimeScopeType.Singleton, ClassType = typeof(ContainerControlledLifetimeManager)},
                                                             new ConcreteType() {EnumType = LifetimeScopeType.ExternallyControlled, ClassType = typeof(ExternallyControlledLifetimeManager)},
                                                             // Each application builds its own container, so one instance per container is one per lifetime scope.
                                                             new ConcreteType() {EnumType = LifetimeScopeType.LifetimeScoped, ClassType = typeof(ContainerControlledLifetimeManager)}
                                                         };
            // Checked at construction so a wrong mapping fails at once, not at the first resolve.
            if (!types.TrueForAll(concreteType => typeof(LifetimeManager).IsAssignableFrom(concreteType.ClassType))) throw new InvalidCastException("All lifetime managers types must extends LifetimeManager");

            // The EnumType is the key, so each scope kind may appear only once in the list.
            _concreteTypes = UtilCommons.EnumerableToDictionary(types, type => type.EnumType);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets all tipos de creacion lifetime manager support.
        /// </summary>
        public List<LifetimeManager> AllLifetimeManagers
        {
            get
            {
                // Built lazily on first read and cached; later reads return the same list
                // instances.
                if (_allLifetimeManagers == null)
                {
                    // Each entry is a new manager; lifetime managers hold per-registration state,
                    // which is why GetLifetimeManager always creates a fresh one.
                    _allLifetimeManagers = UtilCommons.ConvertAllEnumerable(_concreteTypes.Keys, key => this.GetLifetimeManager(key));
                    UtilCommons.RemoveDuplicatesFromlist(_allLifetimeManagers);
                }
                return _allLifetimeManagers;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// <para>Convierte un enum LifetimeManager en un instancia <see cref="LifetimeManager" />.</para>
        /// </summary>
        public LifetimeManager GetLifetimeManager(LifetimeScopeType enumType)
        {
            ConcreteType concreteType;
            if (!_concreteTypes.TryGetValue(enumType, out concreteType))
                throw new System.NotSupportedException(string.Format("LifetimeManagerType type {0} not supported.", enumType));
            // A fresh manager on every call, so two registrations never share one.
            return (LifetimeManager)Activator.CreateInstance(concreteType.ClassType);
        }
        #endregion

        #region Subclasses
        /// <summary>
        /// <para>Representa la relacion entre el LifetimeManagerType y las clases que lo implementan.</para>
        /// </summary>
        private class ConcreteType
        {
            public LifetimeScopeType EnumType { get; set; }
            public Type ClassType { get; set; }
        }
        #endregion
    }
}
