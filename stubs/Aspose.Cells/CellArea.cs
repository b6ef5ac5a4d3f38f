// Stand-in for Aspose.Cells' CellArea (Aspose.Cells is not served by any registry): a block of cells
// given by its first and last row and column (zero-based, inclusive).
namespace Aspose.Cells
{
    public struct CellArea
    {
        public int StartRow;
        public int EndRow;
        public int StartColumn;
        public int EndColumn;
    }
}
