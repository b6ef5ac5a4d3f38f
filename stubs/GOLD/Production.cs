// Stand-in for the GOLD parser engine's Production: one grammar rule, head ::= handle.
namespace GOLD
{
    public class Production
    {
        private readonly Symbol head;
        private readonly SymbolList handle;
        private readonly short tableIndex;

        internal Production(Symbol head, SymbolList handle, short tableIndex)
        {
            this.head = head;
            this.handle = handle;
            this.tableIndex = tableIndex;
        }

        public Symbol Head() => head;

        public SymbolList Handle() => handle;

        public short TableIndex() => tableIndex;

        /// <summary>True when the rule has one nonterminal on its right side (it can be trimmed).</summary>
        internal bool ContainsOneNonTerminal() => handle.Count == 1 && handle[0].Type() == SymbolType.Nonterminal;

        public string Text(bool alwaysDelimitTerminals) => head.Text() + " ::= " + handle.Text(" ", alwaysDelimitTerminals);

        public string Text() => Text(false);

        public override string ToString() => Text();
    }
}
