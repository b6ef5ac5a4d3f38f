using System;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.PersistenceEngine.Attributes;
using Vision.Defs;
using TimeZone = PrireNor.PL.Entities.PrireNorObjects.Organizations.TimeZone;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem.SystemEntities
{
    /// <summary>
    /// Class that represents a time zone.
    /// </summary>
    public class BaTimeZoneItem : IPrireNorSystemEntityInstance
    {
        /// <summary>
        /// Stored object.
        /// </summary>
        private TimeZone _timezone;

        /// <summary>
        /// Gets or sets time zone entity.
        /// </summary>
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public TimeZone Timezone
        {
            get
            {
                return _timezone;
            }
            set
            {
                _timezone = value;
            }
        }

        /// <summary>
        /// Gets or sets time zone id.
        /// </summary>
        public int Id
        {
            get
            {
                // Id and Name both read through the stored time zone, so a null time zone only
                // fails when one of them is first used.
                return _timezone.idBATimeZone;
            }
            set
            {
                // Setting Id writes into the wrapped TimeZone entity, and every other reference to
                // it sees the change.
                _timezone.idBATimeZone = value;
            }
        }

        /// <summary>
        /// gets or sets time zone name.
        /// </summary>
        public string Name
        {
            get
            {
                return _timezone.tzName;
            }
            set
            {
                _timezone.tzName = value;
            }
        }

        /// <summary>
        /// Constructor for the class.
        /// </summary>
        /// <param name="timeZone"></param>
        public BaTimeZoneItem(TimeZone timeZone)
        {
            // The time zone is kept as given, and null is not rejected here.
            _timezone = timeZone;
        }
    }
}
