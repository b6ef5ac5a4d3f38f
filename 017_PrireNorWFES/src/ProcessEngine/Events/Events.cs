/*
 * Maps event kinds to handlers and supplies the handler for case creation. EventsManagerFactory
 * binds TypeEventExecute.CreateCase to CreateCaseEvent, so FactoryBase builds that handler through
 * the injector. CreateCaseEvent saves the new case as a favorite of the user who created it.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Settings;

namespace PrireNor.WFES.ProcessEngine.Events
{
    using PrireNor.WFES.ProcessEngine.Favorite;

    public class CreateCaseEvent : IEvent
    {
        private readonly IFavoritesManager _favoritesManager;

        public CreateCaseEvent(IFavoritesManager favoritesManager)
        {
            _favoritesManager = favoritesManager;
        }

        public void Execute(int idUser, int idCase, TypeEventExecute typeEventExecute)
        {
            // Acts only for CreateCase with a non-zero case id; every other event kind is ignored.
            if (typeEventExecute == TypeEventExecute.CreateCase && idCase != 0)
            {
                // A zero user id skips the favorite. The MarkNewCaseAsFavorite setting is read
                // with true passed as its fallback.
                if (idUser != 0 && CSettingsFactory.GetBoolean("MarkNewCaseAsFavorite", true))
                {

                    _favoritesManager.SaveFavorite(idUser, idCase);
                }

            }

        }
    }

    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class EventsManagerFactory : FactoryBase<TypeEventExecute, IEvent>, IEventsManagerFactory
    {
        public EventsManagerFactory(IDependencyInjector injector)
            : base(injector)
        {
        }

        /// <summary>
        /// A new dictionary is built on every read, and CreateCase is its only binding.
        /// </summary>
        protected override Dictionary<TypeEventExecute, Bind.TypeBinding<IEvent>> Types
        {
            get
            {
                return new Dictionary<TypeEventExecute, Bind.TypeBinding<IEvent>>
                {
                    {TypeEventExecute.CreateCase, Bind.To<CreateCaseEvent>()},
                };
            }
        }

    }

    // TypeEventExecute is 094's (PrireNor.Web.Interfaces), the enum that IEvent takes; this copy repeated it.
}
