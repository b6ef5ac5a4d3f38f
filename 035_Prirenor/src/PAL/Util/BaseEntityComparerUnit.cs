/*
 * Describes one sort key that BaseEntityComparer applies in list order: the path whose value is
 * read, the sort direction, and an optional localizator. Units are tried one after another until
 * one tells the two entities apart.
 */
using PrireNor.EntityManager.Entities.I18N;

namespace PrireNor.PAL.Util
{
    public class BaseEntityComparerUnit
    {
        /// <summary>
        /// Leaves XPath null and OrderType false, so a unit built this way sorts descending until
        /// its properties are set.
        /// </summary>
        public BaseEntityComparerUnit()
        {
        }

        /// <summary>An ascending sort key.</summary>
        public BaseEntityComparerUnit(string xPath)
            : this(xPath, true)
        {
        }

        public BaseEntityComparerUnit(string xPath, bool orderType)
        {
            this._xPath = xPath;
            this._orderType = orderType;
        }

        public BaseEntityComparerUnit(string xPath, bool orderType, IEntityLocalizator entityLocalizator)
        {
            this._xPath = xPath;
            this._orderType = orderType;
            this._entityLocalizator = entityLocalizator;
        }

        private string _xPath;
        public string XPath
        {
            get
            {
                return _xPath;
            }
            set
            {
                _xPath = value;
            }
        }

        /// <summary>
        /// True compares the first value against the second (ascending); false swaps the operands
        /// (descending).
        /// </summary>
        private bool _orderType;
        public bool OrderType
        {
            get
            {
                return _orderType;
            }
            set
            {
                _orderType = value;
            }
        }

        /// <summary>
        /// When null, BaseEntityComparer falls back to its own DefaultEntityLocalizator for this
        /// unit.
        /// </summary>
        private IEntityLocalizator _entityLocalizator;
        public IEntityLocalizator EntityLocalizator
        {
            get
            {
                return _entityLocalizator;
            }
            set
            {
                _entityLocalizator = value;
            }
        }
    }
}
