// Stand-in for the GOLD parser engine's Symbol, SymbolType and SymbolList (grammar symbols read
// from the compiled tables).
using System.Collections.Generic;
using System.Linq;

namespace GOLD
{
    public enum SymbolType
    {
        Nonterminal = 0,
        Content = 1,
        Noise = 2,
        End = 3,
        GroupStart = 4,
        GroupEnd = 5,
        LEGACYCommentLine = 6,
        Error = 7
    }

    public class Symbol
    {
        private readonly string name;
        private readonly SymbolType kind;
        private readonly short tableIndex;

        internal Group Group;

        internal Symbol(string name, SymbolType kind, short tableIndex)
        {
            this.name = name;
            this.kind = kind;
            this.tableIndex = tableIndex;
        }

        public string Name() => name;

        public SymbolType Type() => kind;

        public short TableIndex() => tableIndex;

        /// <summary>Nonterminals as &lt;Name&gt;; terminals as their name, quoted when it is not plain letters.</summary>
        public string Text(bool alwaysDelimitTerminals)
        {
            if (kind == SymbolType.Nonterminal)
                return "<" + name + ">";
            if (alwaysDelimitTerminals || name.Any(c => !char.IsLetter(c) && c != '.' && c != '_' && c != '-'))
                return "'" + name + "'";
            // Terminals that are not content, such as the end or error symbol, also come out bare
            // here, whereas the GOLD engine writes them in parentheses, as (EOF).
            return name;
        }

        public string Text() => Text(false);

        public override string ToString() => Text();
    }

    public class SymbolList : List<Symbol>
    {
        internal SymbolList() { }

        internal SymbolList(IEnumerable<Symbol> symbols) : base(symbols) { }

        public string Text(string separator, bool alwaysDelimitTerminals)
        {
            return string.Join(separator, this.Select(s => s.Text(alwaysDelimitTerminals)));
        }

        public string Text() => Text(", ", false);

        public override string ToString() => Text();
    }
}
