/*
 * Localization content kept as a JSON string. Both constructors set DeployOnParent to false, and
 * neither sets Json, so it starts null.
 */
using System;
using Prirenor.MD.Catalog;

namespace Prirenor.MD.BusinessEntities.Multilanguage
{
    public class PrirenorLocalization : MetadataObject
    {
        public string Json { get; set; }

        public override Prirenor.Catalog.Objects Type
        {
            get { return Prirenor.Catalog.Objects.PrirenorLocalization; }
        }

        public PrirenorLocalization()
            : base(Guid.NewGuid(), string.Empty)
        {
            Initialize();
        }

        /// <summary>
        /// Builds the name from the id in Guid's default hyphenated form, so id
        /// 00000000-0000-0000-0000-000000000001 gives
        /// prirenorLocalization_00000000-0000-0000-0000-000000000001.
        /// </summary>
        public PrirenorLocalization(Guid id)
            : base(id, "prirenorLocalization_" + id)
        {
            Initialize();
        }

        private void Initialize()
        {
            DeployOnParent = false;
        }
    }
}
