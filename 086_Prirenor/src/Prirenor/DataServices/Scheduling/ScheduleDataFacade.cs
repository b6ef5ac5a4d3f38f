/*
 * Thin data facade over the persistence manager for Schedule records, offering create-or-update,
 * delete, a full list, and a lookup of one schedule by object id and object type.
 */
using Vision.Persistence;

using PrireNor.BusinessEntities.Scheduling;

namespace PrireNor.DataServices.Scheduling
{
    public class ScheduleDataFacade : BaseDataFacade
    {
        #region Constructor
        internal ScheduleDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        { }
        #endregion

        #region Methods

        public int CreateOrUpdateSchecule(Schedule schedule)
        {
            return _persistenceManager.CreateOrUpdate(schedule);
        }

        public void DeleteSchedule(Schedule schedule)
        {
            _persistenceManager.Delete(schedule);
        }

        public System.Collections.Generic.List<Schedule> GetAllSchedule()
        {
            return _persistenceManager.Query<Schedule>(System.String.Empty);
        }

        public Schedule GetSchedule(int objectId, int objectType)
        {
            // Both integers are formatted into the filter text; when several schedules match, only
            // the first in the returned order is used.
            System.Collections.Generic.List<Schedule> schedules = _persistenceManager.Query<Schedule>(System.String.Format("ObjectId = {0} and ObjectType = {1}", objectId, objectType));
            // Returns null rather than throwing when the query yields null or an empty list.
            if (schedules != null && schedules.Count > 0)
            {
                return schedules[0];
            }

            return null;
        }

        #endregion
    }
}
