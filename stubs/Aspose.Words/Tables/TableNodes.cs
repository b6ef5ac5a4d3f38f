// Stand-in for Aspose.Words.Tables (Aspose.Words is not served by any registry): tables as rows of
// cells holding paragraphs.
using System.Collections.Generic;
using System.Linq;

namespace Aspose.Words.Tables
{
    public class Table : CompositeNode
    {
        public override NodeType NodeType { get { return NodeType.Table; } }

        public IEnumerable<Row> Rows { get { return Children.OfType<Row>().ToList(); } }

        public override Node Clone(bool isCloneChildren)
        {
            return CloneChildrenInto(new Table(), isCloneChildren);
        }
    }

    public class Row : CompositeNode
    {
        public override NodeType NodeType { get { return NodeType.Row; } }

        public override Node Clone(bool isCloneChildren)
        {
            return CloneChildrenInto(new Row(), isCloneChildren);
        }
    }

    /// <summary>
    /// Cell and row text lacks the \a end-of-cell mark Aspose.Words appends to each cell and row.
    /// </summary>
    public class Cell : CompositeNode
    {
        public override NodeType NodeType { get { return NodeType.Cell; } }

        public override Node Clone(bool isCloneChildren)
        {
            return CloneChildrenInto(new Cell(), isCloneChildren);
        }
    }
}
