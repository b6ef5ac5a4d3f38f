// Stand-in for Aspose.Words.DocumentBuilder (Aspose.Words is not served by any registry): a cursor
// that inserts fields before an inline node or at the end of a paragraph.
using Aspose.Words.Fields;

namespace Aspose.Words
{
    public class DocumentBuilder
    {
        private CompositeNode _paragraph;
        private Node _before;

        public DocumentBuilder(Document document)
        {
            Document = document;
            _paragraph = (CompositeNode)document.GetChild(NodeType.Paragraph, -1, true);
        }

        public Document Document { get; }

        /// <summary>The page setup of the current section (page size in points).</summary>
        public PageSetup PageSetup { get; } = new PageSetup();

        public void InsertBreak(BreakType breakType)
        {
            throw new System.NotSupportedException("Aspose.Words stand-in: " + breakType + " needs Aspose's layout engine.");
        }

        public void InsertImage(System.Drawing.Image image, Drawing.RelativeHorizontalPosition horzPos, double left,
            Drawing.RelativeVerticalPosition vertPos, double top, double width, double height, Drawing.WrapType wrapType)
        {
            throw new System.NotSupportedException("Aspose.Words stand-in: placing images needs Aspose's layout engine.");
        }

        /// <summary>An inline node puts the cursor before it; a paragraph puts it at its end.</summary>
        public void MoveTo(Node node)
        {
            if (node is Paragraph paragraph)
            {
                _paragraph = paragraph;
                _before = null;
            }
            else
            {
                _paragraph = node.ParentNode;
                _before = node;
            }
        }

        /// <summary>Inserts field start, code, separator and end; the field is not evaluated.</summary>
        public FieldStart InsertField(string fieldCode)
        {
            var start = new FieldStart(FieldStart.TypeOf(fieldCode));
            foreach (Node node in new Node[] { start, new Run(fieldCode), new FieldSeparator(), new FieldEnd() })
                _paragraph.InsertBefore(node, _before);
            return start;
        }
    }
}
