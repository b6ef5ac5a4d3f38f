// Stand-in for Aspose.Words.MailMerging.MailMerge (Aspose.Words is not served by any registry). It
// fills the MERGEFIELD fields of the stand-in's node tree: Execute takes the values of the first row
// of a table; ExecuteWithRegions repeats each "TableStart:Name" ... "TableEnd:Name" region once per
// row of the table of that name (the rows of a Word table, or the paragraphs, between the two
// fields), and nested regions per row through the DataSet's relations. Field switches and formats
// are not applied: a value is written with its ToString().
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Aspose.Words.Fields;
using Aspose.Words.Tables;

namespace Aspose.Words.MailMerging
{
    public class MailMerge
    {
        private const string TableStart = "TableStart:";
        private const string TableEnd = "TableEnd:";
        private readonly Document _document;

        internal MailMerge(Document document)
        {
            _document = document;
        }

        public void Execute(DataTable table)
        {
            if (table.Rows.Count > 0) MergeFields(_document, table.Rows[0]);
        }

        public void ExecuteWithRegions(DataSet dataSet)
        {
            foreach (DataTable table in dataSet.Tables)
            {
                // Nested tables are merged through their parent's rows.
                if (table.ParentRelations.Count == 0) MergeRegions(_document, table, table.Rows.Cast<DataRow>().ToList());
            }
        }

        public void DeleteFields()
        {
            foreach (FieldStart start in _document.GetChildNodes(NodeType.FieldStart, true).Cast<FieldStart>().ToList())
            {
                if (start.FieldType == FieldType.FieldMergeField) RemoveField(start, null);
            }
        }

        private static void MergeRegions(CompositeNode container, DataTable table, List<DataRow> rows)
        {
            FieldStart start;
            while ((start = FindField(container, TableStart + table.TableName)) != null)
            {
                FieldStart end = FindField(container, TableEnd + table.TableName);
                if (end == null) return;

                // A region inside one Word table repeats its rows; otherwise its paragraphs.
                Node first = Ancestor(start, NodeType.Row) ?? Ancestor(start, NodeType.Paragraph);
                Node last = first is Row ? Ancestor(end, NodeType.Row) : Ancestor(end, NodeType.Paragraph);
                if (first == null || last == null || first.ParentNode != last.ParentNode) return;

                CompositeNode parent = first.ParentNode;
                var template = new List<Node>();
                for (Node node = first; node != null; node = node.NextSibling)
                {
                    template.Add(node);
                    if (node == last) break;
                }

                foreach (DataRow row in rows)
                {
                    var block = template.Select(node => node.Clone(true)).ToList();
                    foreach (Node node in block) parent.InsertBefore(node, first);
                    foreach (CompositeNode node in block.OfType<CompositeNode>())
                    {
                        foreach (DataRelation relation in table.ChildRelations)
                            MergeRegions(node, relation.ChildTable, row.GetChildRows(relation).ToList());
                        RemoveRegionMarks(node, table.TableName);
                        MergeFields(node, row);
                    }
                }

                foreach (Node node in template) parent.RemoveChild(node);
            }
        }

        private static void RemoveRegionMarks(CompositeNode container, string tableName)
        {
            FieldStart mark;
            while ((mark = FindField(container, TableStart + tableName) ?? FindField(container, TableEnd + tableName)) != null)
                RemoveField(mark, null);
        }

        private static void MergeFields(CompositeNode container, DataRow row)
        {
            foreach (FieldStart start in container.GetChildNodes(NodeType.FieldStart, true).Cast<FieldStart>().ToList())
            {
                string name = FieldName(start);
                if (name != null && row.Table.Columns.Contains(name)) RemoveField(start, Convert.ToString(row[name]));
            }
        }

        private static FieldStart FindField(CompositeNode container, string name)
        {
            return container.GetChildNodes(NodeType.FieldStart, true).Cast<FieldStart>()
                .FirstOrDefault(start => string.Equals(FieldName(start), name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The name of a MERGEFIELD ("MERGEFIELD Name \* MERGEFORMAT" gives Name); null for other fields.</summary>
        private static string FieldName(FieldStart start)
        {
            if (start.FieldType != FieldType.FieldMergeField) return null;
            string code = string.Concat(Siblings(start).TakeWhile(node => !(node is FieldSeparator) && !(node is FieldEnd)).OfType<Run>().Select(run => run.Text)).Trim();
            string[] parts = code.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return parts.Length > 1 ? parts[1].Trim('"') : null;
        }

        /// <summary>Removes the field from its start to its end, leaving a run with the value in its place when one is given.</summary>
        private static void RemoveField(FieldStart start, string value)
        {
            CompositeNode parent = start.ParentNode;
            List<Node> field = new[] { (Node)start }.Concat(Siblings(start).TakeWhile(node => !(node is FieldEnd))).ToList();
            Node end = field.Last().NextSibling;
            if (end is FieldEnd) field.Add(end);
            if (value != null) parent.InsertBefore(new Run(value), start);
            foreach (Node node in field) parent.RemoveChild(node);
        }

        private static IEnumerable<Node> Siblings(Node node)
        {
            for (Node next = node.NextSibling; next != null; next = next.NextSibling) yield return next;
        }

        private static Node Ancestor(Node node, NodeType type)
        {
            for (Node parent = node.ParentNode; parent != null; parent = parent.ParentNode)
                if (parent.NodeType == type) return parent;
            return null;
        }
    }
}
