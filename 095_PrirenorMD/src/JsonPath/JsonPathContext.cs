/*
 * Evaluates a JSON Path expression step by step over a set of current nodes, where each node is a
 * value paired with the list of member names that led to it from the root "$". Tokenize splits the
 * expression into steps. SelectTo starts from the root alone, replaces the node set with the
 * results of each step in turn, and passes every final value and its path to the caller's
 * accumulator. ValueSystem must be set before any select because every member lookup goes through
 * it; ScriptEvaluator is needed only for script steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace JsonPath
{
    /// <summary>
    /// Evaluates JSON Path expressions ("$", ".name", "..name", "*", "[n]", "['name']", "[a,b]")
    /// over any JSON value through the <see cref="IJsonPathValueSystem"/> it is given. Script
    /// selectors ("[(...)]", "[?(...)]") are handed to <see cref="ScriptEvaluator"/>.
    /// </summary>
    public sealed class JsonPathContext
    {
        public IJsonPathValueSystem ValueSystem { get; set; }

        public JsonPathScriptEvaluator ScriptEvaluator { get; set; }

        public object[] Select(object obj, string expr)
        {
            return JsonPathNode.ValuesFrom(SelectNodes(obj, expr));
        }

        public JsonPathNode[] SelectNodes(object obj, string expr)
        {
            var list = new List<JsonPathNode>();
            // The accumulator turns each index list into a normalized path, e.g. ["$", "a", "0"]
            // becomes $['a']['0'].
            SelectTo(obj, expr, (value, indicies) => list.Add(new JsonPathNode(value, BuildPath(indicies))));
            return list.ToArray();
        }

        public void SelectTo(object obj, string expr, JsonPathResultAccumulator output)
        {
            if (obj == null) throw new ArgumentNullException("obj");
            if (expr == null) throw new ArgumentNullException("expr");
            if (output == null) throw new ArgumentNullException("output");
            // Only this entry point checks ValueSystem; the private helpers all call it without
            // checking.
            if (ValueSystem == null) throw new InvalidOperationException("ValueSystem is not set.");

            List<string> steps = Tokenize(expr.Trim());
            // The root path starts with "$" as element 0, which BuildPath skips when it writes the
            // path.
            var current = new List<KeyValuePair<object, List<string>>> { new KeyValuePair<object, List<string>>(obj, new List<string> { "$" }) };
            foreach (string step in steps)
            {
                var next = new List<KeyValuePair<object, List<string>>>();
                foreach (var node in current)
                {
                    // ".." selects nothing by itself: it expands each node into that node plus
                    // every object or array beneath it, and the next step then runs on all of
                    // them, so "..name" finds name at any depth.
                    if (step == "..")
                    {
                        Descend(node.Key, node.Value, next);
                    }
                    else
                    {
                        Apply(step, node.Key, node.Value, next);
                    }
                }
                // If a step matches nothing, current becomes empty, so later steps see no nodes
                // and output is never called.
                current = next;
            }

            foreach (var node in current)
            {
                output(node.Key, node.Value.ToArray());
            }
        }

        private static List<string> Tokenize(string expr)
        {
            var steps = new List<string>();
            // A leading "$" is skipped, and an expression without one is read from its first
            // character as if the "$" were there.
            int i = expr.StartsWith("$", StringComparison.Ordinal) ? 1 : 0;
            while (i < expr.Length)
            {
                char c = expr[i];
                if (c == '.')
                {
                    // For "$..a", at i = 1 this adds ".." and jumps to 'a'. A single '.' is only a
                    // separator and adds no step.
                    if (i + 1 < expr.Length && expr[i + 1] == '.')
                    {
                        steps.Add("..");
                        i += 2;
                        continue;
                    }
                    i++;
                }
                else if (c == '[')
                {
                    // Depth counting lets a selector contain brackets: in "[?(@.a[0])]" depth goes
                    // 1, 2, 1, 0, so the scan stops at the outer ']' rather than the first one.
                    int depth = 0, j = i;
                    for (; j < expr.Length; j++)
                    {
                        if (expr[j] == '[') depth++;
                        else if (expr[j] == ']' && --depth == 0) break;
                    }
                    if (j >= expr.Length) throw new FormatException("Unclosed bracket in JSON Path expression: " + expr);
                    // The step keeps the bracket contents trimmed and without brackets, so "['a']"
                    // becomes "'a'"; Apply strips the quotes later.
                    steps.Add(expr.Substring(i + 1, j - i - 1).Trim());
                    i = j + 1;
                }
                else
                {
                    int j = i;
                    while (j < expr.Length && expr[j] != '.' && expr[j] != '[') j++;
                    // A bare name runs up to the next '.' or '[', so "store.book[0]" yields
                    // "store", "book" and "0", and ".*" yields "*".
                    steps.Add(expr.Substring(i, j - i));
                    i = j;
                }
            }
            return steps;
        }

        private void Descend(object value, List<string> path, List<KeyValuePair<object, List<string>>> result)
        {
            // The node is added before its children, so results come out in pre-order with the
            // start node included. Scalar members are neither added nor descended into.
            result.Add(new KeyValuePair<object, List<string>>(value, path));
            foreach (string member in Children(value))
            {
                object child = ValueSystem.GetMemberValue(value, member);
                if (ValueSystem.IsObject(child) || ValueSystem.IsArray(child))
                {
                    Descend(child, Append(path, member), result);
                }
            }
        }

        private IEnumerable<string> Children(object value)
        {
            if (ValueSystem.IsObject(value))
            {
                foreach (object member in ValueSystem.GetMembers(value))
                    yield return member.ToString();
            }
            else if (ValueSystem.IsArray(value))
            {
                // Array length is taken by casting to IList, so the value system's arrays must
                // implement IList or the cast throws.
                int count = ((IList)value).Count;
                for (int index = 0; index < count; index++)
                    yield return index.ToString(CultureInfo.InvariantCulture);
            }
        }

        private void Apply(string step, object value, List<string> path, List<KeyValuePair<object, List<string>>> result)
        {
            // The wildcard lists every member or index; a scalar has no children, so it adds
            // nothing.
            if (step == "*")
            {
                foreach (string member in Children(value))
                    result.Add(new KeyValuePair<object, List<string>>(ValueSystem.GetMemberValue(value, member), Append(path, member)));
                return;
            }

            // "(expr)" computes a member name to select, while "?(expr)" filters the children of
            // the current value.
            if (step.StartsWith("(", StringComparison.Ordinal) || step.StartsWith("?(", StringComparison.Ordinal))
            {
                ApplyScript(step, value, path, result);
                return;
            }

            // A list such as "'a','b'" or "0,2" selects each listed member that HasMember
            // confirms, and missing ones are skipped silently; array indices are checked as
            // strings too.
            foreach (string part in step.Split(','))
            {
                string member = part.Trim().Trim('\'', '"');
                if (ValueSystem.HasMember(value, member))
                {
                    result.Add(new KeyValuePair<object, List<string>>(ValueSystem.GetMemberValue(value, member), Append(path, member)));
                }
            }
        }

        private void ApplyScript(string step, object value, List<string> path, List<KeyValuePair<object, List<string>>> result)
        {
            if (ScriptEvaluator == null) throw new NotSupportedException("Script selectors need a ScriptEvaluator: " + step);
            // The script receives the current node's path as a normalized string, e.g.
            // $['store']['book'].
            string context = BuildPath(path.ToArray());
            if (step[0] == '(')
            {
                // The substring drops the "(" and the final ")". The result's text is then applied
                // as an ordinary step, so it may be a name, an index or "*"; a null result selects
                // nothing.
                object member = ScriptEvaluator(step.Substring(1, step.Length - 2), value, context);
                if (member != null) Apply(member.ToString(), value, path, result);
                return;
            }

            // This drops "?(" and ")": "?(@.price<10)" has 13 characters, and Substring(2, 10)
            // gives "@.price<10".
            string script = step.Substring(2, step.Length - 3);
            foreach (string member in Children(value))
            {
                object item = ValueSystem.GetMemberValue(value, member);
                // Convert.ToBoolean turns a null script result into false, so that child is left
                // out; a result that cannot be converted throws.
                if (Convert.ToBoolean(ScriptEvaluator(script, item, context), CultureInfo.InvariantCulture))
                    result.Add(new KeyValuePair<object, List<string>>(item, Append(path, member)));
            }
        }

        private static List<string> Append(List<string> path, string member)
        {
            // Each branch gets its own copy of the path, so sibling nodes never share one list.
            return new List<string>(path) { member };
        }

        private static string BuildPath(string[] indicies)
        {
            var path = new StringBuilder("$");
            // Writing starts at index 1 to skip the "$" marker, and every member, array index
            // included, is written as a quoted name.
            for (int index = 1; index < indicies.Length; index++)
                path.Append("['").Append(indicies[index]).Append("']");
            return path.ToString();
        }
    }
}
