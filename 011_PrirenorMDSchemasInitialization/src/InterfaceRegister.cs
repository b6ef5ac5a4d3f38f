/*
 * Ties Objects.Interface to version 0 and to a Definition that creates a new Schema from an empty
 * string alone.
 */
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;

namespace Prirenor.MD.Schemas.Initialization
{
    internal class InterfaceRegister : IRegister
    {
        public Objects Type
        {
            get { return Objects.Interface; }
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
