// Stand-in for Aspose.Words.Fields (Aspose.Words is not served by any registry): the field start,
// separator and end markers around a field code run. Fields are not evaluated.
namespace Aspose.Words.Fields
{
    public enum FieldType
    {
        FieldNone,
        FieldMergeField
    }

    public class FieldStart : Node
    {
        public FieldStart(FieldType fieldType)
        {
            FieldType = fieldType;
        }

        public override NodeType NodeType { get { return NodeType.FieldStart; } }

        public FieldType FieldType { get; }

        public override Node Clone(bool isCloneChildren)
        {
            return new FieldStart(FieldType);
        }

        internal static FieldType TypeOf(string code)
        {
            return code.TrimStart().StartsWith("MERGEFIELD") ? FieldType.FieldMergeField : FieldType.FieldNone;
        }
    }

    public class FieldSeparator : Node
    {
        public override NodeType NodeType { get { return NodeType.FieldSeparator; } }

        public override Node Clone(bool isCloneChildren)
        {
            return new FieldSeparator();
        }
    }

    public class FieldEnd : Node
    {
        public override NodeType NodeType { get { return NodeType.FieldEnd; } }

        public override Node Clone(bool isCloneChildren)
        {
            return new FieldEnd();
        }
    }
}
