/*
 * Maps Objects.NetBusiness to version 0 and to a Definition that creates a new Schema from an
 * empty string alone on each read.
 */
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;

namespace Prirenor.MD.Schemas.Initialization
{
    internal class BusinessRegister : IRegister
    {
        public Objects Type
        {
            get { return Objects.NetBusiness; }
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
