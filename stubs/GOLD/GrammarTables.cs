// Stand-in for the GOLD parser engine's table loader: reads a compiled grammar table file, the
// Enhanced Grammar Table format (header "GOLD Parser Tables/v5.0") or the older Compiled Grammar
// Table format ("GOLD Parser Tables/v1.0"). Both are record files: each record is an 'M' byte, a
// UInt16 entry count and typed entries ('E' empty, 'b' byte, 'B' boolean, 'I' UInt16, 'S' string).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace GOLD
{
    internal class CharacterSet
    {
        private readonly List<KeyValuePair<int, int>> ranges = new List<KeyValuePair<int, int>>();

        internal void AddRange(int start, int end) => ranges.Add(new KeyValuePair<int, int>(start, end));

        internal bool Contains(int ch) => ranges.Any(r => ch >= r.Key && ch <= r.Value);
    }

    internal class FAEdge
    {
        internal CharacterSet Characters;
        internal int Target;
    }

    internal class FAState
    {
        internal Symbol Accept;
        internal readonly List<FAEdge> Edges = new List<FAEdge>();
    }

    internal enum LRActionType { Shift = 1, Reduce = 2, Goto = 3, Accept = 4, Error = 5 }

    internal class LRAction
    {
        internal Symbol Symbol;
        internal LRActionType Type;
        internal short Value;
    }

    internal class LRState : List<LRAction>
    {
        internal LRAction Find(Symbol symbol) => this.FirstOrDefault(a => a.Symbol.TableIndex() == symbol.TableIndex());
    }

    internal class GrammarTables
    {
        internal readonly Dictionary<string, string> Properties = new Dictionary<string, string>();
        internal Symbol[] Symbols = new Symbol[0];
        internal CharacterSet[] CharSets = new CharacterSet[0];
        internal Production[] Productions = new Production[0];
        internal FAState[] DFA = new FAState[0];
        internal LRState[] LALR = new LRState[0];
        internal Group[] Groups = new Group[0];
        internal int InitialDFAState;
        internal int InitialLALRState;

        private class RecordReader
        {
            private readonly BinaryReader reader;
            private readonly List<object> entries = new List<object>();
            private int position;

            internal RecordReader(BinaryReader reader) { this.reader = reader; }

            internal bool Next()
            {
                entries.Clear();
                position = 0;
                if (reader.BaseStream.Position >= reader.BaseStream.Length)
                    return false;
                var marker = reader.ReadByte();
                if (marker != (byte)'M')
                    throw new IOException("Invalid grammar table record.");
                int count = reader.ReadUInt16();
                for (var i = 0; i < count; i++)
                {
                    var type = (char)reader.ReadByte();
                    switch (type)
                    {
                        case 'E': entries.Add(null); break;
                        case 'b': entries.Add(reader.ReadByte()); break;
                        case 'B': entries.Add(reader.ReadByte() == 1); break;
                        case 'I': entries.Add((int)reader.ReadUInt16()); break;
                        case 'S': entries.Add(ReadString(reader)); break;
                        default: throw new IOException("Invalid grammar table entry type '" + type + "'.");
                    }
                }
                return true;
            }

            internal bool More => position < entries.Count;
            internal object Raw() => entries[position++];
            internal byte Byte() => (byte)Raw();
            internal bool Bool() => (bool)Raw();
            internal int Int() => (int)Raw();
            internal string Str() => (string)Raw();
            internal void Skip() => position++;
        }

        private static string ReadString(BinaryReader reader)
        {
            var sb = new StringBuilder();
            for (var ch = reader.ReadUInt16(); ch != 0; ch = reader.ReadUInt16())
                sb.Append((char)ch);
            return sb.ToString();
        }

        internal static GrammarTables Load(BinaryReader reader)
        {
            var header = ReadString(reader);
            var tables = new GrammarTables();
            if (header == "GOLD Parser Tables/v5.0")
                tables.LoadEGT(new RecordReader(reader));
            else if (header == "GOLD Parser Tables/v1.0")
                tables.LoadCGT(new RecordReader(reader));
            else
                throw new IOException("Unknown grammar table format: " + header);
            return tables;
        }

        private void LoadEGT(RecordReader r)
        {
            while (r.Next())
            {
                var kind = (char)r.Byte();
                switch (kind)
                {
                    case 'p':
                        r.Skip();
                        var name = r.Str();
                        Properties[name] = r.Str();
                        break;
                    case 't':
                        Symbols = new Symbol[r.Int()];
                        CharSets = new CharacterSet[r.Int()];
                        Productions = new Production[r.Int()];
                        DFA = new FAState[r.Int()];
                        LALR = new LRState[r.Int()];
                        Groups = new Group[r.Int()];
                        break;
                    case 'I':
                        InitialDFAState = r.Int();
                        InitialLALRState = r.Int();
                        break;
                    case 'S':
                        ReadSymbol(r);
                        break;
                    case 'c':
                        {
                            var index = r.Int();
                            r.Skip();           // Unicode plane
                            var rangeCount = r.Int();
                            r.Skip();           // reserved
                            var set = new CharacterSet();
                            for (var i = 0; i < rangeCount; i++)
                                set.AddRange(r.Int(), r.Int());
                            CharSets[index] = set;
                            break;
                        }
                    case 'g':
                        {
                            var group = new Group { TableIndex = (short)r.Int(), Name = r.Str() };
                            group.Container = Symbols[r.Int()];
                            group.Start = Symbols[r.Int()];
                            group.End = Symbols[r.Int()];
                            group.Advance = (Group.AdvanceMode)r.Int();
                            group.Ending = (Group.EndingMode)r.Int();
                            r.Skip();
                            var nestingCount = r.Int();
                            for (var i = 0; i < nestingCount; i++)
                                group.Nesting.Add(r.Int());
                            group.Start.Group = group;
                            group.End.Group = group;
                            Groups[group.TableIndex] = group;
                            break;
                        }
                    case 'R':
                        ReadProduction(r);
                        break;
                    case 'D':
                        ReadDFAState(r, index => CharSets[index]);
                        break;
                    case 'L':
                        ReadLALRState(r);
                        break;
                    default:
                        throw new IOException("Unknown grammar table record '" + kind + "'.");
                }
            }
        }

        private void LoadCGT(RecordReader r)
        {
            while (r.Next())
            {
                var kind = (char)r.Byte();
                switch (kind)
                {
                    case 'P':
                        Properties["Name"] = r.Str();
                        Properties["Version"] = r.Str();
                        Properties["Author"] = r.Str();
                        Properties["About"] = r.Str();
                        Properties["Case Sensitive"] = r.Bool().ToString();
                        break;
                    case 'T':
                        Symbols = new Symbol[r.Int()];
                        CharSets = new CharacterSet[r.Int()];
                        Productions = new Production[r.Int()];
                        DFA = new FAState[r.Int()];
                        LALR = new LRState[r.Int()];
                        break;
                    case 'I':
                        InitialDFAState = r.Int();
                        InitialLALRState = r.Int();
                        break;
                    case 'S':
                        ReadSymbol(r);
                        break;
                    case 'C':
                        {
                            var index = r.Int();
                            var set = new CharacterSet();
                            foreach (var ch in r.Str())
                                set.AddRange(ch, ch);
                            CharSets[index] = set;
                            break;
                        }
                    case 'R':
                        ReadProduction(r);
                        break;
                    case 'D':
                        ReadDFAState(r, index => CharSets[index]);
                        break;
                    case 'L':
                        ReadLALRState(r);
                        break;
                    default:
                        throw new IOException("Unknown grammar table record '" + kind + "'.");
                }
            }
            BuildLegacyCommentGroups();
        }

        /// <summary>
        /// Version 1 tables mark comments by symbol kind (block start 4, block end 5, line 6); they
        /// become groups so one tokenizer serves both formats.
        /// </summary>
        private void BuildLegacyCommentGroups()
        {
            var groups = new List<Group>();
            var container = new Symbol("Comment", SymbolType.Noise, (short)Symbols.Length);
            var blockStart = Symbols.FirstOrDefault(s => s.Type() == SymbolType.GroupStart);
            var blockEnd = Symbols.FirstOrDefault(s => s.Type() == SymbolType.GroupEnd);
            if (blockStart != null && blockEnd != null)
            {
                var group = new Group { Name = "Comment Block", TableIndex = (short)groups.Count, Container = container, Start = blockStart, End = blockEnd, Advance = Group.AdvanceMode.Character, Ending = Group.EndingMode.Closed };
                blockStart.Group = group;
                blockEnd.Group = group;
                groups.Add(group);
            }
            var lineStart = Symbols.FirstOrDefault(s => s.Type() == SymbolType.LEGACYCommentLine);
            if (lineStart != null)
            {
                var group = new Group { Name = "Comment Line", TableIndex = (short)groups.Count, Container = container, Start = lineStart, End = null, Advance = Group.AdvanceMode.Character, Ending = Group.EndingMode.Open };
                lineStart.Group = group;
                groups.Add(group);
            }
            Groups = groups.ToArray();
        }

        private void ReadSymbol(RecordReader r)
        {
            var index = r.Int();
            var name = r.Str();
            var type = (SymbolType)r.Int();
            Symbols[index] = new Symbol(name, type, (short)index);
        }

        private void ReadProduction(RecordReader r)
        {
            var index = r.Int();
            var head = Symbols[r.Int()];
            r.Skip();
            var handle = new SymbolList();
            while (r.More)
                handle.Add(Symbols[r.Int()]);
            Productions[index] = new Production(head, handle, (short)index);
        }

        private void ReadDFAState(RecordReader r, Func<int, CharacterSet> charSet)
        {
            var index = r.Int();
            var accepts = r.Bool();
            var acceptIndex = r.Int();
            r.Skip();
            var state = new FAState { Accept = accepts ? Symbols[acceptIndex] : null };
            while (r.More)
            {
                var edge = new FAEdge { Characters = charSet(r.Int()), Target = r.Int() };
                r.Skip();
                state.Edges.Add(edge);
            }
            DFA[index] = state;
        }

        private void ReadLALRState(RecordReader r)
        {
            var index = r.Int();
            r.Skip();
            var state = new LRState();
            while (r.More)
            {
                var action = new LRAction { Symbol = Symbols[r.Int()], Type = (LRActionType)r.Int(), Value = (short)r.Int() };
                r.Skip();
                state.Add(action);
            }
            LALR[index] = state;
        }
    }
}
