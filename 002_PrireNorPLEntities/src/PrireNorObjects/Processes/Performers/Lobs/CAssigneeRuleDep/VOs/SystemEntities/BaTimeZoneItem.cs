/*
 * Wraps a loaded time zone for the "BATIMEZONE" source. The alias makes TimeZone mean the
 * Organizations entity rather than System.TimeZone.
 */
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.PersistenceEngine.Attributes;
using TimeZone = PrireNor.PL.Entities.PrireNorObjects.Organizations.TimeZone;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Lobs.CAssigneeRuleDep.VOs.SystemEntities
{
    public class BaTimeZoneItem : ISystemEntity
    {
        private TimeZone _timezone;

        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public TimeZone Timezone
        {
            get { return _timezone; }
            set { _timezone = value; }
        }

        public int Id
        {
            // Forwards to idBATimeZone on the wrapped object, so a set changes that entity, and a
            // null time zone makes either accessor throw.
            get { return _timezone.idBATimeZone; }
            set { _timezone.idBATimeZone = value; }
        }

        public BaTimeZoneItem(TimeZone timeZone)
        {
            _timezone = timeZone;
        }
    }
}
