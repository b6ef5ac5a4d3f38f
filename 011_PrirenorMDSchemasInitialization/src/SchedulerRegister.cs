/*
 * Maps Objects.JobScheduler to version 0 and to a Definition that constructs a new Schema from
 * only an empty string each time.
 */
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;

namespace Prirenor.MD.Schemas.Initialization
{
    internal class SchedulerRegister : IRegister
    {
        public Objects Type
        {
            get { return Objects.JobScheduler; }
        }

        public Schema Definition
        {
            get { return new Schema(string.Empty); }
        }

        public int Version
        {
            get { return 0; }
        }
    }
}
