// Stand-in for the Microsoft.Data.Schema.ScriptDom namespace of Visual Studio 2010's database
// tools (not served by NuGet): the fragment contract and the parse error.
namespace Microsoft.Data.Schema.ScriptDom
{
    /// <summary>A node of a parsed T-SQL script.</summary>
    public interface IScriptFragment
    {
    }

    /// <summary>One error the parser met.</summary>
    public class ParseError
    {
        public ParseError(int number, int offset, int line, int column, string message)
        {
            Number = number;
            Offset = offset;
            Line = line;
            Column = column;
            Message = message;
        }

        public int Number { get; }
        public int Offset { get; }
        public int Line { get; }
        public int Column { get; }
        public string Message { get; }
    }
}
