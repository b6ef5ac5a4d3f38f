using System;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using Vision.Defs;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem.SystemEntities
{
    /// <summary>
    /// Class that represents the system not lazy entity instances like user, area and rol.
    /// </summary>
    public class SystemEntityInstance : IEntityInstance, ICustomValue
    {
        /// <summary>
        /// Stored system entity instace.
        /// </summary>
        private IPrireNorSystemEntityInstance _prireNorSystemEntityInstace;

        /// <summary>
        /// Stored Id.
        /// </summary>
        private int _id;

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemEntityInstance"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="prireNorSystemEntityInstace">The system entity instace.</param>
        public SystemEntityInstance(int id, IPrireNorSystemEntityInstance prireNorSystemEntityInstace)
        {
            // The id is held separately from the wrapped entity's own Id, and the two can differ
            // until Value is set.
            _id = id;
            // The wrapped entity is not checked for null, and Value throws if it is missing.
            _prireNorSystemEntityInstace = prireNorSystemEntityInstace;
        }

        #region IEntityInstance Members

        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>The id.</value>
        public int Id
        {
            // This returns the id stored at construction or by the Value setter, not the wrapped
            // entity's Id.
            get { return _id; }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public object Value
        {
            get
            {
                // Value reads the wrapped entity's Id rather than _id, so after construction Value
                // and Id can disagree.
                return _prireNorSystemEntityInstace.Id;
            }
            set
            {
                // Both ids are updated from the same converted value, so after a set Id and Value
                // agree again. Convert.ToInt32 throws on text that is not a number and turns null
                // into 0.
                _id = Convert.ToInt32(value);
                _prireNorSystemEntityInstace.Id = Convert.ToInt32(value);
            }
        }


        /// <summary>
        /// Gets the system entity instace.
        /// </summary>
        /// <value>The system entity instace.</value>
        public IPrireNorSystemEntityInstance PrireNorSystemEntityInstace
        {
            get { return _prireNorSystemEntityInstace; }
        }

        #endregion

        #region ICustomValue Members

        /// <summary>
        /// Gets Custom value.
        /// </summary>
        public CustomType CustomType
        {
            // The type is always EntityInstance, no matter which kind of system entity is wrapped.
            get { return CustomType.EntityInstance; }
        }

        #endregion

    }
}
