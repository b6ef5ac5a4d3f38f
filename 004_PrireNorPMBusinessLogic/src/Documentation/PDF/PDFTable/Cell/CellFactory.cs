/*
 * Lazily created single instance that chooses the PDF table cell class for an extended attribute
 * type. Link and file types get a LinkCell using the given font, images an ImageCell, long text an
 * HTMLCell, and text, combo and number a plain Cell. The chosen attribute type is then recorded on
 * the returned cell. Separate methods build header cells and cells with empty text.
 */
using System.Drawing;
using PrireNor.PM.BusinessEntities.Documentation;

namespace PrireNor.PM.BusinessLogic.Documentation.PDF.PDFTable.Cell
{
    internal class CellFactory
    {
        private static CellFactory _instance;

        public static CellFactory Instance
        {
            get { 
					// The instance is created on first access and reused afterwards.
					if (_instance == null) 
					{
						_instance = new CellFactory();
					}
				return _instance; 
				}
        }

        private CellFactory()
        {
        }

        internal Cell CreateCell(ExtendedAttributeType type, Font cellFont) 
        {
            Cell result = null;
            switch (type) 
            {
                case ExtendedAttributeType.Link :
                case ExtendedAttributeType.FileLinked :
                case ExtendedAttributeType.ExternalFile:
                    result = new LinkCell(cellFont);
                    break;
                case ExtendedAttributeType.Image:
                     result = new ImageCell();
                    break;
                case ExtendedAttributeType.LongText:
                     result = new HTMLCell();
                    break;
                case ExtendedAttributeType.Text:
				case ExtendedAttributeType.Combo:
				case ExtendedAttributeType.Number:
                     result = new Cell(cellFont);
                    break;
            }
            // Records the attribute type on whichever cell class was chosen above.
            result.ExtendedAttributeType = type;
            return result;
        }

		/// <summary>
		/// Overload without an attribute type, used for header cells.
		/// </summary>
		internal HeaderCell CreateCell(Font cellFont)
		{
			return new HeaderCell(cellFont);
		}

        internal Cell CreateEmptyCell(Font cellFont) 
        {
            return new Cell(cellFont) { Text = string.Empty } ;
        }
    }
}
