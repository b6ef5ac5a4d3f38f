/*
 * Pairs Objects.UserfieldImageFile with version 0 and a Definition that returns a fresh Schema
 * built from just an empty string.
 */
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;

namespace Prirenor.MD.Schemas.Initialization
{
    internal class UserfieldImageFileRegister : IRegister
    {
        public Objects Type
        {
            get { return Objects.UserfieldImageFile; }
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
