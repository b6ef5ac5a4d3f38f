/*
 * Pairs Objects.DataTrigger with version 0 and a Definition that constructs a new Schema from an
 * empty string on every read.
 */
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;

namespace Prirenor.MD.Schemas.Initialization
{
    internal class DataTriggerRegister : IRegister
    {
        public Objects Type
        {
            get { return Objects.DataTrigger; }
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
