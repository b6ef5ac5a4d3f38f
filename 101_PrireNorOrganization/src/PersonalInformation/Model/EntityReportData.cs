/*
 * Wraps the entity log entries produced for one attribute; the manager serializes only EntityLogs,
 * not the wrapper itself.
 */
using System.Collections.Generic;

namespace PrireNor.Organization.PersonalInformation.Model
{
    public class EntityReportData
    {
        private List<EntityLog> entityLogs;

        public List<EntityLog> EntityLogs
        {
            get
            {
                return entityLogs;
            }
            set
            {
                entityLogs = value;
            }
        }
    }
}
