// Stand-in for the GOLD parser engine's Parser: loads compiled grammar tables, splits the input
// with the table's DFA (longest match, lexical groups such as comments) and drives the LALR
// table. Each call of Parse() returns at the next event the caller handles (token read,
// reduction, accept or an error).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace GOLD
{
    public class Parser
    {
        private enum ParseResult { Accept, Shift, ReduceNormal, ReduceEliminated, SyntaxError, InternalError }

        private GrammarTables tables;
        private string input = "";
        private int bufferIndex;
        private readonly Position sysPosition = new Position();
        private Position currentPosition = new Position();
        private readonly Stack<Token> inputTokens = new Stack<Token>();
        private readonly Stack<Token> stack = new Stack<Token>();
        private readonly Stack<Token> groupStack = new Stack<Token>();
        private SymbolList expectedSymbols = new SymbolList();
        private int currentLALR;
        private bool runawayGroup;

        /// <summary>Whether rules of the form A ::= B (one nonterminal) are dropped from the tree.</summary>
        public bool TrimReductions { get; set; }

        public bool TablesLoaded() => tables != null;

        public bool LoadTables(string path)
        {
            using (var reader = new BinaryReader(File.OpenRead(path)))
                return LoadTables(reader);
        }

        public bool LoadTables(Stream stream)
        {
            return LoadTables(new BinaryReader(stream));
        }

        public bool LoadTables(BinaryReader reader)
        {
            tables = null;
            tables = GrammarTables.Load(reader);
            Restart();
            return true;
        }

        public string Property(string name)
        {
            string value = null;
            tables?.Properties.TryGetValue(name, out value);
            return value;
        }

        public bool Open(TextReader reader)
        {
            input = reader.ReadToEnd();
            Restart();
            return true;
        }

        public bool Open(string text)
        {
            return Open(new StringReader(text));
        }

        public void Restart()
        {
            bufferIndex = 0;
            sysPosition.Line = 0;
            sysPosition.Column = 0;
            currentPosition = new Position();
            inputTokens.Clear();
            stack.Clear();
            groupStack.Clear();
            expectedSymbols = new SymbolList();
            runawayGroup = false;
            if (tables != null)
            {
                currentLALR = tables.InitialLALRState;
                stack.Push(new Token { State = (short)currentLALR });
            }
        }

        public Position CurrentPosition() => currentPosition;

        public Token CurrentToken() => inputTokens.Count > 0 ? inputTokens.Peek() : null;

        public SymbolList ExpectedSymbols() => expectedSymbols;

        /// <summary>The data of the reduction just made; the caller may replace it with its own object.</summary>
        public object CurrentReduction
        {
            get => stack.Count > 0 ? stack.Peek().Data : null;
            set
            {
                if (stack.Count > 0)
                    stack.Peek().Data = value;
            }
        }

        public ParseMessage Parse()
        {
            if (tables == null)
                return ParseMessage.NotLoadedError;

            while (true)
            {
                if (inputTokens.Count == 0)
                {
                    var token = ProduceToken();
                    inputTokens.Push(token);
                    currentPosition = token.Position();
                    return runawayGroup ? ParseMessage.GroupError : ParseMessage.TokenRead;
                }

                var read = inputTokens.Peek();
                currentPosition = read.Position();
                switch (read.Type())
                {
                    case SymbolType.Noise:
                        inputTokens.Pop();
                        continue;
                    case SymbolType.Error:
                        return ParseMessage.LexicalError;
                    case SymbolType.GroupEnd:
                        return ParseMessage.GroupError;
                }

                switch (ParseLALR(read))
                {
                    case ParseResult.Accept:
                        return ParseMessage.Accept;
                    case ParseResult.InternalError:
                        return ParseMessage.InternalError;
                    case ParseResult.ReduceNormal:
                        return ParseMessage.Reduction;
                    case ParseResult.Shift:
                        inputTokens.Pop();
                        continue;
                    case ParseResult.SyntaxError:
                        return ParseMessage.SyntaxError;
                    default:
                        continue;
                }
            }
        }

        private ParseResult ParseLALR(Token next)
        {
            var action = tables.LALR[currentLALR].Find(next.Parent);
            if (action == null)
            {
                expectedSymbols = new SymbolList(tables.LALR[currentLALR]
                    .Where(a => a.Symbol.Type() == SymbolType.Content || a.Symbol.Type() == SymbolType.End || a.Symbol.Type() == SymbolType.GroupStart || a.Symbol.Type() == SymbolType.GroupEnd)
                    .Select(a => a.Symbol));
                return ParseResult.SyntaxError;
            }

            switch (action.Type)
            {
                case LRActionType.Accept:
                    return ParseResult.Accept;
                case LRActionType.Shift:
                    currentLALR = action.Value;
                    next.State = action.Value;
                    stack.Push(next);
                    return ParseResult.Shift;
                case LRActionType.Reduce:
                    {
                        var production = tables.Productions[action.Value];
                        Token head;
                        ParseResult result;
                        if (TrimReductions && production.ContainsOneNonTerminal())
                        {
                            head = stack.Pop();
                            head.Parent = production.Head();
                            result = ParseResult.ReduceEliminated;
                        }
                        else
                        {
                            var count = production.Handle().Count;
                            var reduction = new Reduction(count) { Parent = production };
                            for (var i = count - 1; i >= 0; i--)
                                reduction[i] = stack.Pop();
                            head = new Token(production.Head(), reduction);
                            result = ParseResult.ReduceNormal;
                        }

                        var gotoAction = tables.LALR[stack.Peek().State].Find(production.Head());
                        if (gotoAction == null)
                            return ParseResult.InternalError;
                        currentLALR = gotoAction.Value;
                        head.State = gotoAction.Value;
                        stack.Push(head);
                        return result;
                    }
                default:
                    return ParseResult.InternalError;
            }
        }

        private int Lookahead(int offset)
        {
            var index = bufferIndex + offset;
            return index < input.Length ? input[index] : -1;
        }

        private Symbol SymbolOfType(SymbolType type, string name)
        {
            return tables.Symbols.FirstOrDefault(s => s.Type() == type) ?? new Symbol(name, type, -1);
        }

        /// <summary>Longest match of the DFA at the read point; the text is not consumed yet.</summary>
        private Token LookaheadDFA()
        {
            var token = new Token();
            token.Position().Line = sysPosition.Line;
            token.Position().Column = sysPosition.Column;

            if (Lookahead(0) == -1)
            {
                token.Parent = SymbolOfType(SymbolType.End, "EOF");
                token.Data = "";
                return token;
            }

            var state = tables.InitialDFAState;
            var length = 0;
            Symbol accepted = null;
            var acceptedLength = 0;
            while (true)
            {
                var ch = Lookahead(length);
                var edge = ch == -1 ? null : tables.DFA[state].Edges.FirstOrDefault(e => e.Characters.Contains(ch));
                if (edge == null)
                    break;
                state = edge.Target;
                length++;
                if (tables.DFA[state].Accept != null)
                {
                    accepted = tables.DFA[state].Accept;
                    acceptedLength = length;
                }
            }

            if (accepted == null)
            {
                token.Parent = SymbolOfType(SymbolType.Error, "Error");
                token.Data = input.Substring(bufferIndex, 1);
            }
            else
            {
                token.Parent = accepted;
                token.Data = input.Substring(bufferIndex, acceptedLength);
            }
            return token;
        }

        private void Consume(int count)
        {
            for (var i = 0; i < count && bufferIndex < input.Length; i++, bufferIndex++)
            {
                switch (input[bufferIndex])
                {
                    case '\n':
                        sysPosition.Line++;
                        sysPosition.Column = 0;
                        break;
                    // A lone carriage return counts as a line break here, and a CR that comes just
                    // before LF is skipped without moving the column. The GOLD engine instead
                    // ignores every CR and breaks lines only on LF, so input with lone-CR line
                    // endings gets different line numbers here than with the real parser.
                    case '\r':
                        if (bufferIndex + 1 < input.Length && input[bufferIndex + 1] == '\n')
                            break;
                        sysPosition.Line++;
                        sysPosition.Column = 0;
                        break;
                    default:
                        sysPosition.Column++;
                        break;
                }
            }
        }

        /// <summary>
        /// Reads the next token; a lexical group (comment, string block) is read whole and
        /// returned as one token of the group's container symbol.
        /// </summary>
        private Token ProduceToken()
        {
            while (true)
            {
                var read = LookaheadDFA();
                var text = (string)read.Data;

                var nestGroup = read.Type() == SymbolType.GroupStart || read.Type() == SymbolType.LEGACYCommentLine;
                if (nestGroup && groupStack.Count > 0)
                    nestGroup = groupStack.Peek().Group().Nesting.Contains(read.Group().TableIndex);

                if (nestGroup)
                {
                    Consume(text.Length);
                    read.Data = new StringBuilder(text);
                    groupStack.Push(read);
                    continue;
                }

                if (groupStack.Count == 0)
                {
                    Consume(text.Length);
                    return read;
                }

                var top = groupStack.Peek();
                var group = top.Group();
                var endsGroup = group.End != null
                    ? read.Parent == group.End
                    : Lookahead(0) == '\n' || Lookahead(0) == '\r' || Lookahead(0) == -1;
                if (endsGroup)
                {
                    groupStack.Pop();
                    if (group.Ending == Group.EndingMode.Closed)
                    {
                        ((StringBuilder)top.Data).Append(text);
                        Consume(text.Length);
                    }
                    if (groupStack.Count == 0)
                    {
                        top.Parent = group.Container;
                        top.Data = top.Data.ToString();
                        return top;
                    }
                    ((StringBuilder)groupStack.Peek().Data).Append(top.Data);
                    continue;
                }

                if (read.Type() == SymbolType.End)
                {
                    runawayGroup = true;
                    return read;
                }

                var sb = (StringBuilder)top.Data;
                if (group.Advance == Group.AdvanceMode.Token)
                {
                    sb.Append(text);
                    Consume(text.Length);
                }
                else
                {
                    sb.Append(input[bufferIndex]);
                    Consume(1);
                }
            }
        }
    }
}
