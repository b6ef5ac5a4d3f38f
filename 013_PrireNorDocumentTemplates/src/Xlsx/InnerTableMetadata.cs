/*
 * Carries a nested table's tag and values together with the number of the parent table row they
 * belong to.
 */
using Prirenor.MD.BusinessLogic.DocumentTemplates;

namespace PrireNor.DocumentTemplates.Xlsx
{
    internal class InnerTableMetadata
    {
        public int ParentTableRowNumber { set; get; }

        public TabledTag TabledTag { set; get; }

        public TabledValue TabledValue { set; get; }
    }
}
