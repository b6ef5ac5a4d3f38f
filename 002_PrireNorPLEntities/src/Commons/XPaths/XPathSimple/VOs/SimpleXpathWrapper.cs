using System;
using PrireNor.PL.Entities.Commons.XPaths.XPathSimple.ManagerVOs;
using PrireNor.PL.Entities.Commons.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.Commons.XPaths.XPathSimple.VOs
{
    /// <summary>
    /// xpath simple wrapper class
    /// </summary>
    public class SimpleXpathWrapper : ReusableValueObjectWrapper<SimpleXpathVO, SimpleXpathManagerVO, string>
    {
        #region Internal attributes
        private Entity _contextEntity;
        #endregion

        #region Public properties

        /// <summary>
        /// Gets the context entity value
        /// </summary>
        public Entity ContextEntity
        {
            get { return _contextEntity; }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for the xpath and the entity context
        /// </summary>
        /// <param name="contextEntity">Context entity object</param>
        /// <param name="persistenceManager">Persistence manager</param>
        public SimpleXpathWrapper(String serializeFormat ,IPersistenceManager persistenceManager, Information innerAdvise, Entity contextEntity)
            : base(serializeFormat, persistenceManager, innerAdvise)
        {
            // The context must be set before ValueObject is read, because deserialization casts
            // back to this wrapper for it.
            this._contextEntity = contextEntity;
            // Parses the text right away, so errors are added while the wrapper is being built.
            this._valueObject = this.ValueObject;
        }
        #endregion
    }
}
