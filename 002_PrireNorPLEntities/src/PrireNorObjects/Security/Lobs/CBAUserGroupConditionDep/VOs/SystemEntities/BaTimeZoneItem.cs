using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Security.Lobs.CBAUserGroupConditionDep.VOs.SystemEntities
{
    /// <summary>
    /// Class for implement an SystemEntity
    /// </summary>
    public class BaTimeZoneItem : ISystemEntity
    {
        /// <summary>
        /// The wrapped time zone record; Id reads and writes straight through to it.
        /// </summary>
        private TimeZone _timezone;
        /// <summary>
        /// Gets or sets the value of Timezone
        /// </summary>
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public TimeZone Timezone
        {
            get { return _timezone; }
            set { _timezone = value; }
        }

        /// <summary>
        /// Gets or sets the value of Id
        /// </summary>
        public int Id
        {
            // Id is the time zone's idBATimeZone, so setting it changes the wrapped record itself,
            // and a null time zone throws here.
            get { return _timezone.idBATimeZone; }
            set { _timezone.idBATimeZone = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="timeZone">time Zone</param>
        public BaTimeZoneItem(TimeZone timeZone)
        {
            _timezone = timeZone;
        }
    }
}
