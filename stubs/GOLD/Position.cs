// Stand-in for the GOLD parser engine's Position: zero-based line and column of a token.
namespace GOLD
{
    public class Position
    {
        public int Line { get; set; }
        public int Column { get; set; }

        public Position() { }

        public Position(int line, int column)
        {
            Line = line;
            Column = column;
        }

        internal Position Copy() => new Position(Line, Column);

        public override string ToString() => Line + ", " + Column;
    }
}
