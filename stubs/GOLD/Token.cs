// Stand-in for the GOLD parser engine's Token and Reduction: a symbol with its data (the text read,
// or the Reduction/user object of a reduced rule) and the position where it starts.
using System.Collections.Generic;

namespace GOLD
{
    public class Token
    {
        private readonly Position position = new Position();

        internal short State;

        public Token() { }

        public Token(Symbol parent, object data)
        {
            Parent = parent;
            Data = data;
        }

        public Symbol Parent { get; set; }

        public object Data { get; set; }

        public Position Position() => position;

        public SymbolType Type() => Parent.Type();

        internal Group Group() => Parent.Group;

        public override string ToString() => Parent?.Text();
    }

    public class Reduction
    {
        private readonly Token[] tokens;

        internal Reduction(int size)
        {
            tokens = new Token[size];
        }

        /// <summary>The rule that was reduced.</summary>
        public Production Parent { get; set; }

        /// <summary>User object, if the caller wants one beside the tree.</summary>
        public object Tag { get; set; }

        public int Count() => tokens.Length;

        public Token this[int index]
        {
            get => tokens[index];
            set => tokens[index] = value;
        }

        public object GetData(int index) => tokens[index].Data;

        public void SetData(int index, object value) => tokens[index].Data = value;
    }

    internal class Group
    {
        internal enum AdvanceMode { Token = 0, Character = 1 }
        internal enum EndingMode { Open = 0, Closed = 1 }

        internal string Name;
        internal short TableIndex;
        internal Symbol Container;
        internal Symbol Start;
        // Null for a legacy (v1) line comment, which ends at the end of the line.
        internal Symbol End;
        internal AdvanceMode Advance = AdvanceMode.Character;
        internal EndingMode Ending = EndingMode.Closed;
        internal readonly List<int> Nesting = new List<int>();
    }
}
