// Grammar table builder: reads a grammar source in the GOLD grammar notation (.grm) and writes the
// compiled table file that stubs/GOLD loads (Enhanced Grammar Table, "GOLD Parser Tables/v5.0").
// It builds an LALR(1) parse table and a DFA for the terminals. Run by the build as an MSBuild
// inline task (tools/GrammarTables/GrammarTables.targets); no served package writes such tables.
//
// The notation read here (a definition starts a line with its head; other lines continue it):
//   ! comment to the end of the line        !* block comment *!
//   "Name" = 'value'                         a property ("Start Symbol" = <S>, "Case Sensitive" = 'False')
//   {Set Name} = {Letter} + [abc] - ['']     a character set ({Name}, [chars], {&41}, {&41 .. &5A}, +, -)
//   Name = regex                             a terminal: {Set}, [chars], 'text', Word, ( ), |, *, +, ?
//   Comment Start = '/*' / Comment End = '*/' / Comment Line = '//'    comment groups (noise)
//   <Head> ::= <Nonterminal> Terminal 'text' | ...   rules (an empty alternative derives nothing)
// A bare word or quoted text in a rule that names no terminal defines one that matches that text.
// Whitespace is noise; with comment lines, line ends (NewLine) are noise too. Where two terminals
// accept the same text, one defined by fixed text wins over one defined by a pattern. Shift/reduce
// conflicts are resolved by shifting and logged; reduce/reduce conflicts fail the build.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;

/// <summary>
/// MSBuild task that turns each grammar source listed in Grammars into a table file. It reads the
/// notation into a Grammar, builds the DFA and LALR tables, and writes them in the binary table
/// format. A GrammarException from any of these steps is logged as a build error against that
/// source, and the loop goes on to the next source, so one bad grammar does not hide errors in the
/// others.
/// </summary>
public class BuildGrammarTables : Task
{
    /// <summary>Grammar sources; each has the metadata Table, the table file to write.</summary>
    [Required]
    public ITaskItem[] Grammars { get; set; }

    public override bool Execute()
    {
        foreach (var item in Grammars)
        {
            // The output path comes only from the item's Table metadata; nothing here derives it
            // from the source name.
            var output = item.GetMetadata("Table");
            try
            {
                var grammar = GrammarReader.Read(File.ReadAllText(item.ItemSpec, Encoding.UTF8));
                var conflicts = 0;
                // Each shift/reduce conflict is counted here and logged at low importance; only
                // the total reaches normal importance below. Reduce/reduce conflicts never come
                // through this callback, because TableBuilder throws a GrammarException for them.
                var tables = new TableBuilder(grammar, c => { conflicts++; Log.LogMessage(MessageImportance.Low, "{0}: {1}", item.ItemSpec, c); }).Build();
                if (conflicts > 0)
                    Log.LogMessage(MessageImportance.Normal, "{0}: {1} shift-reduce conflicts resolved by shifting", item.ItemSpec, conflicts);
                // The file is created only after reading and table building have succeeded, so a
                // grammar that fails in either step creates no output file in this run.
                using (var stream = File.Create(output))
                    EgtWriter.Write(stream, grammar, tables);
                // The counts are of the grammar's own symbols and rules; the augmented start rule
                // that TableBuilder adds internally is not among them.
                Log.LogMessage(MessageImportance.Normal, "{0} -> {1}: {2} symbols, {3} rules, {4} DFA and {5} LALR states",
                    item.ItemSpec, output, grammar.Symbols.Count, grammar.Productions.Count, tables.Dfa.Count, tables.Lalr.Count);
            }
            catch (GrammarException ex)
            {
                Log.LogError("{0}: {1}", item.ItemSpec, ex.Message);
            }
        }
        // The task fails if any source logged an error, even though the other sources were still
        // written.
        return !Log.HasLoggedErrors;
    }
}

/// <summary>
/// Raised for anything wrong in a grammar, from an unreadable definition to a reduce/reduce
/// conflict or a table too large for the format. Execute catches only this type and reports its
/// message as a build error.
/// </summary>
public class GrammarException : Exception
{
    public GrammarException(string message) : base(message) { }
}

// ---------------------------------------------------------------- grammar model
public enum SymKind { Nonterminal = 0, Content = 1, Noise = 2, End = 3, GroupStart = 4, GroupEnd = 5, Error = 7 }

/// <summary>
/// One grammar symbol, terminal or nonterminal. Index is its position in Grammar.Symbols and is the
/// number used for it in every table record.
/// </summary>
public class Sym
{
    public string Name;
    public SymKind Kind;
    public int Index;
    public Rx Pattern;          // terminals only
    public bool FixedText;      // defined by literal text: wins over patterns on the same input
}

/// <summary>
/// One production. Index is its position in Grammar.Productions and is the number a Reduce action
/// carries. An empty Handle is a rule that derives nothing.
/// </summary>
public class Prod
{
    public int Index;
    public Sym Head;
    public List<Sym> Handle = new List<Sym>();
}

/// <summary>
/// A comment group written as a 'g' record: its Start and End terminals and the Closed flag. Read
/// sets Closed for the block group and clears it for the line group, whose End is the NewLine
/// terminal.
/// </summary>
public class CommentGroup
{
    public string Name;
    public Sym Start, End;
    public bool Closed;
}

/// <summary>
/// Produced by GrammarReader.Read and consumed by TableBuilder and EgtWriter. Properties ignore
/// case, so "start symbol" finds "Start Symbol". Comment is set only when some comment group
/// exists, and EgtWriter relies on that when it writes group records.
/// </summary>
public class Grammar
{
    public Dictionary<string, string> Properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    public List<Sym> Symbols = new List<Sym>();
    public List<Prod> Productions = new List<Prod>();
    public List<CommentGroup> Groups = new List<CommentGroup>();
    public Sym Start, Eof, Error, Comment;
    public bool CaseSensitive;
}

// ---------------------------------------------------------------- character sets and patterns
public class CharSet
{
    public List<int[]> Ranges = new List<int[]>();   // sorted, disjoint, inclusive

    /// <summary>
    /// Builds a set from ranges in any order while keeping the invariant: ranges are sorted by
    /// start, and each one that overlaps or touches the previous is merged into it. Example: [5,9],
    /// [1,3], [4,4] sort to [1,3], [4,4], [5,9]; 4 &lt;= 3+1 gives [1,4], then 5 &lt;= 4+1 gives
    /// [1,9].
    /// </summary>
    public static CharSet Of(IEnumerable<int[]> ranges)
    {
        var set = new CharSet();
        foreach (var r in ranges.OrderBy(r => r[0]))
        {
            var last = set.Ranges.Count > 0 ? set.Ranges[set.Ranges.Count - 1] : null;
            // Only the set's own arrays are widened in place; input ranges are copied into new
            // arrays, so merging never changes the caller's ranges.
            if (last != null && r[0] <= last[1] + 1) last[1] = Math.Max(last[1], r[1]);
            else set.Ranges.Add(new[] { r[0], r[1] });
        }
        return set;
    }

    public static CharSet Range(int from, int to) => Of(new[] { new[] { from, to } });
    public CharSet Union(CharSet other) => Of(Ranges.Concat(other.Ranges));

    /// <summary>
    /// Subtracts by walking each own range and cutting out the overlapping ranges of other, which
    /// come in ascending order because other keeps the sorted invariant. Example: [1,10] minus
    /// [3,4] and [7,7]: 1 &lt; 3 emits [1,2] and start moves to 5; 5 &lt; 7 emits [5,6] and start
    /// moves to 8; [8,10] is left over.
    /// </summary>
    public CharSet Minus(CharSet other)
    {
        var result = new List<int[]>();
        foreach (var r in Ranges)
        {
            var start = r[0];
            foreach (var o in other.Ranges.Where(o => o[1] >= r[0] && o[0] <= r[1]))
            {
                if (o[0] > start) result.Add(new[] { start, o[0] - 1 });
                start = Math.Max(start, o[1] + 1);
            }
            if (start <= r[1]) result.Add(new[] { start, r[1] });
        }
        return Of(result);
    }

    public bool Contains(int c) => Ranges.Any(r => c >= r[0] && c <= r[1]);
    /// <summary>
    /// Text form of the ranges, such as "1-3,7-9", used as a dictionary key to find equal sets;
    /// because ranges are normalized, equal sets always give equal keys.
    /// </summary>
    public string Key => string.Join(",", Ranges.Select(r => r[0] + "-" + r[1]));
}

/// <summary>A regular expression over character sets.</summary>
public class Rx
{
    public char Op;                 // 'c' chars, '.' sequence, '|' alternatives, '*', '+', '?'
    public CharSet Chars;
    /// <summary>
    /// Operands: every item for '.' and '|', the single repeated item for '*', '+' and '?'; unused
    /// for 'c'.
    /// </summary>
    public List<Rx> Items = new List<Rx>();

    public static Rx Set(CharSet chars) => new Rx { Op = 'c', Chars = chars };
    public static Rx Seq(IEnumerable<Rx> items) { var r = new Rx { Op = '.' }; r.Items.AddRange(items); return r; }
    public static Rx Alt(IEnumerable<Rx> items) { var r = new Rx { Op = '|' }; r.Items.AddRange(items); return r; }
    public static Rx Repeat(char op, Rx item) { var r = new Rx { Op = op }; r.Items.Add(item); return r; }
}

// ---------------------------------------------------------------- reader of the .grm notation
public static class GrammarReader
{
    /// <summary>
    /// Sets a grammar can name without defining them. Read copies them into its own table, so a
    /// grammar may redefine one under the same name. Names match case-insensitively.
    /// </summary>
    static readonly Dictionary<string, CharSet> Predefined = new Dictionary<string, CharSet>(StringComparer.OrdinalIgnoreCase)
    {
        ["Letter"] = CharSet.Range('A', 'Z').Union(CharSet.Range('a', 'z')),
        ["Letter Extended"] = CharSet.Range(0xC0, 0xD6).Union(CharSet.Range(0xD8, 0xF6)).Union(CharSet.Range(0xF8, 0xFF)),
        ["Digit"] = CharSet.Range('0', '9'),
        ["Number"] = CharSet.Range('0', '9'),
        ["AlphaNumeric"] = CharSet.Range('A', 'Z').Union(CharSet.Range('a', 'z')).Union(CharSet.Range('0', '9')),
        ["Printable"] = CharSet.Range(0x20, 0x7E).Union(CharSet.Range(0xA0, 0xFFFD)),
        ["Whitespace"] = CharSet.Range(0x09, 0x0D).Union(CharSet.Range(0x20, 0x20)).Union(CharSet.Range(0xA0, 0xA0)),
        ["All Valid"] = CharSet.Range(0x01, 0xFFFD),
        ["HT"] = CharSet.Range(9, 9),
        ["LF"] = CharSet.Range(10, 10),
        ["CR"] = CharSet.Range(13, 13),
        ["Space"] = CharSet.Range(32, 32),
    };

    /// <summary>
    /// Reads in two passes. The first pass sorts each definition by its head: properties and sets
    /// take effect at once, while terminal and rule bodies are kept as text. A set must therefore
    /// be defined before another set uses it, yet a terminal may name any set in the file. The
    /// second pass adds the fixed symbols, terminals, comment groups, nonterminals and finally the
    /// rules, in that order, and that order fixes each symbol's Index.
    /// </summary>
    public static Grammar Read(string text)
    {
        var g = new Grammar();
        var sets = new Dictionary<string, CharSet>(Predefined, StringComparer.OrdinalIgnoreCase);
        // Terminal names match exactly (ordinal), while nonterminal and set names ignore case.
        var terminals = new Dictionary<string, Sym>();            // by name
        var nonterminals = new Dictionary<string, Sym>(StringComparer.OrdinalIgnoreCase);
        var termDefs = new List<KeyValuePair<string, string>>();
        var ruleDefs = new List<KeyValuePair<string, string>>();

        foreach (var def in Definitions(StripComments(text)))
        {
            Match m;
            // A property value is unquoted only when it is in single quotes, so 'False' gives
            // False, while <S> is kept as written until the start symbol is resolved at the end.
            if ((m = Regex.Match(def, "^\"([^\"]+)\"\\s*=\\s*(.*)$", RegexOptions.Singleline)).Success)
                g.Properties[m.Groups[1].Value] = Unquote(m.Groups[2].Value.Trim());
            else if ((m = Regex.Match(def, @"^\{([^}]+)\}\s*=\s*(.*)$", RegexOptions.Singleline)).Success)
                sets[m.Groups[1].Value.Trim()] = ReadSet(m.Groups[2].Value, sets);
            else if ((m = Regex.Match(def, @"^<([^>]+)>\s*::=(.*)$", RegexOptions.Singleline)).Success)
                ruleDefs.Add(new KeyValuePair<string, string>(m.Groups[1].Value.Trim(), m.Groups[2].Value));
            else if ((m = Regex.Match(def, @"^([A-Za-z_][\w .-]*?)\s*=(.*)$", RegexOptions.Singleline)).Success)
                termDefs.Add(new KeyValuePair<string, string>(m.Groups[1].Value.Trim(), m.Groups[2].Value));
            else
                throw new GrammarException("Cannot read the definition '" + def + "'.");
        }

        // Case sensitivity is off unless the property is True (in any case). It is read before any
        // pattern is built, because literals and brackets fold case according to it.
        g.CaseSensitive = g.Properties.TryGetValue("Case Sensitive", out var cs) && cs.Equals("True", StringComparison.OrdinalIgnoreCase);
        // These three symbols are always added first, so EOF is 0, Error is 1 and Whitespace is 2
        // in every table.
        g.Eof = Add(g, "EOF", SymKind.End);
        g.Error = Add(g, "Error", SymKind.Error);
        var whitespace = Add(g, "Whitespace", SymKind.Noise);
        var hasLineComment = termDefs.Any(d => d.Key.Equals("Comment Line", StringComparison.OrdinalIgnoreCase));
        var ws = sets["Whitespace"];
        // With line comments, CR and LF are taken out of whitespace so that they reach the NewLine
        // terminal, which ends the line group; without line comments they stay plain whitespace.
        if (hasLineComment) ws = ws.Minus(CharSet.Range(10, 10).Union(CharSet.Range(13, 13)));
        whitespace.Pattern = Rx.Repeat('+', Rx.Set(ws));

        Sym commentStart = null, commentEnd = null, commentLine = null;
        foreach (var d in termDefs)
        {
            // The pattern is read for every definition, the comment ones included. Comment symbols
            // are marked fixed text whatever their pattern, so they win over pattern terminals
            // that accept the same text.
            var pattern = ReadRegex(d.Value, sets, g.CaseSensitive, out var fixedText);
            switch (d.Key.ToLowerInvariant())
            {
                case "comment start": commentStart = Add(g, "Comment Start", SymKind.GroupStart); commentStart.Pattern = pattern; commentStart.FixedText = true; continue;
                case "comment end": commentEnd = Add(g, "Comment End", SymKind.GroupEnd); commentEnd.Pattern = pattern; commentEnd.FixedText = true; continue;
                case "comment line": commentLine = Add(g, "Comment Line", SymKind.GroupStart); commentLine.Pattern = pattern; commentLine.FixedText = true; continue;
            }
            // The duplicate check covers ordinary terminals only; the three comment names are
            // handled by the switch above and never reach it.
            if (terminals.ContainsKey(d.Key))
                throw new GrammarException("The terminal " + d.Key + " is defined twice.");
            var sym = Add(g, d.Key, SymKind.Content);
            sym.Pattern = pattern;
            sym.FixedText = fixedText;
            terminals[d.Key] = sym;
        }
        // Comment is created only when some group exists, so EgtWriter can always use it as the
        // container of every group. A Comment End with neither a start nor a line definition gives
        // an End symbol but no group.
        if (commentStart != null || commentLine != null)
        {
            g.Comment = Add(g, "Comment", SymKind.Noise);
            if (commentStart != null)
            {
                if (commentEnd == null) throw new GrammarException("Comment Start needs Comment End.");
                g.Groups.Add(new CommentGroup { Name = "Comment Block", Start = commentStart, End = commentEnd, Closed = true });
            }
            if (commentLine != null)
            {
                var newLine = Add(g, "NewLine", SymKind.Noise);
                // The three alternatives make one NewLine out of CR LF, a lone CR or a lone LF; as
                // an alternation it is not fixed text.
                newLine.Pattern = Rx.Alt(new[] { Rx.Seq(new[] { Rx.Set(CharSet.Range(13, 13)), Rx.Set(CharSet.Range(10, 10)) }), Rx.Set(CharSet.Range(13, 13)), Rx.Set(CharSet.Range(10, 10)) });
                g.Groups.Add(new CommentGroup { Name = "Comment Line", Start = commentLine, End = newLine, Closed = false });
            }
        }

        // Nonterminals in the order their rules first appear.
        foreach (var r in ruleDefs)
            if (!nonterminals.ContainsKey(r.Key))
                nonterminals[r.Key] = Add(g, r.Key, SymKind.Nonterminal);

        // Each alternative becomes its own production, numbered in the order the rules and their
        // alternatives appear; one head may have several definitions.
        foreach (var r in ruleDefs)
        {
            foreach (var alternative in SplitAlternatives(r.Value))
            {
                // The head lookup cannot fail, because the loop before added every rule head as a
                // nonterminal.
                var prod = new Prod { Index = g.Productions.Count, Head = nonterminals[r.Key] };
                foreach (var token in RuleTokens(alternative))
                {
                    if (token.StartsWith("<"))
                    {
                        // The name is trimmed, so < Expr > and <Expr> name the same nonterminal.
                        var name = token.Substring(1, token.Length - 2).Trim();
                        if (!nonterminals.TryGetValue(name, out var nt))
                            throw new GrammarException("<" + name + "> is used in <" + r.Key + "> but has no rules.");
                        prod.Handle.Add(nt);
                        continue;
                    }
                    // Quoted text is unquoted before the lookup, so 'Id' refers to a defined
                    // terminal Id if one exists. Only otherwise does it define a new terminal
                    // matching that exact text, which later rules then reuse.
                    var quoted = token.StartsWith("'");
                    var termName = quoted ? Unquote(token) : token;
                    if (!terminals.TryGetValue(termName, out var term))
                    {
                        term = Add(g, termName, SymKind.Content);
                        // The literal folds case when the grammar is not case sensitive, and it is
                        // fixed text, so it wins over pattern terminals such as identifiers that
                        // accept the same word.
                        term.Pattern = Literal(termName, g.CaseSensitive);
                        term.FixedText = true;
                        terminals[termName] = term;
                    }
                    prod.Handle.Add(term);
                }
                g.Productions.Add(prod);
            }
        }

        if (!g.Properties.TryGetValue("Start Symbol", out var start))
            throw new GrammarException("The grammar has no \"Start Symbol\".");
        // Surrounding angle brackets are dropped, so both <Program> and Program find the rule head
        // Program.
        start = start.Trim().TrimStart('<').TrimEnd('>');
        if (!nonterminals.TryGetValue(start, out g.Start))
            throw new GrammarException("The start symbol <" + start + "> has no rules.");
        return g;
    }

    /// <summary>
    /// Index is the list position at the time of adding, so the order of Add calls is the order of
    /// symbols in the table.
    /// </summary>
    static Sym Add(Grammar g, string name, SymKind kind)
    {
        var sym = new Sym { Name = name, Kind = kind, Index = g.Symbols.Count };
        g.Symbols.Add(sym);
        return sym;
    }

    static string StripComments(string text)
    {
        // A block comment becomes as many line ends as it contained, so the lines after it stay
        // separate and are not joined onto the line where the comment began.
        text = Regex.Replace(text, @"!\*.*?\*!", m => new string('\n', m.Value.Count(c => c == '\n')), RegexOptions.Singleline);
        var sb = new StringBuilder();
        foreach (var line in text.Replace("\r\n", "\n").Split('\n'))
        {
            // A '!' outside quotes starts a line comment.
            var inQuote = '\0';
            var cut = line.Length;
            for (var i = 0; i < line.Length; i++)
            {
                var c = line[i];
                // Inside quotes or brackets a '!' is literal. inQuote holds the character that
                // closes the current span, a quote or ']'. A doubled quote closes and reopens the
                // span, which keeps 'it''s' inside.
                if (inQuote != '\0') { if (c == inQuote) inQuote = '\0'; }
                else if (c == '\'' || c == '"') inQuote = c;
                else if (c == '[') inQuote = ']';
                else if (c == '!') { cut = i; break; }
            }
            sb.Append(line.Substring(0, cut)).Append('\n');
        }
        return sb.ToString();
    }

    /// <summary>A definition starts a line with its head (Name =, {Set} =, <Rule> ::=, "Property" =); other lines continue it.</summary>
    static IEnumerable<string> Definitions(string text)
    {
        // A line that is not a head but comes before any head starts a definition of its own,
        // which Read then rejects as unreadable.
        StringBuilder current = null;
        foreach (var raw in text.Split('\n'))
        {
            var line = raw.Trim();
            if (line.Length == 0) continue;
            // The head pattern matches the same four forms that Read tells apart. Lines are
            // trimmed first, so a continuation may be indented. Blank lines are skipped and do not
            // end a definition.
            var head = Regex.IsMatch(line, @"^(""[^""]+""\s*=|\{[^}]+\}\s*=|<[^>]+>\s*::=|[A-Za-z_][\w .-]*?\s*=)");
            // Continuation lines are joined with one space, so a rule whose alternatives span
            // several lines becomes one string.
            if (!head && current != null) { current.Append(' ').Append(line); continue; }
            if (current != null) yield return current.ToString();
            current = new StringBuilder(line);
        }
        if (current != null) yield return current.ToString();
    }

    static string Unquote(string text)
    {
        // Only text wrapped in single quotes is unquoted, and each doubled quote inside becomes
        // one: 'it''s' gives it's. Any other text comes back unchanged.
        if (text.Length >= 2 && text[0] == '\'' && text[text.Length - 1] == '\'')
            return text.Substring(1, text.Length - 2).Replace("''", "'");
        return text;
    }

    static IEnumerable<string> SplitAlternatives(string text)
    {
        var current = new StringBuilder();
        var inQuote = false;
        foreach (var c in text)
        {
            // Quotes toggle, so a '|' inside quoted text such as '||' stays in the current
            // alternative; a doubled quote toggles twice and leaves the state unchanged.
            if (c == '\'') inQuote = !inQuote;
            if (c == '|' && !inQuote) { yield return current.ToString(); current.Clear(); continue; }
            current.Append(c);
        }
        // The last alternative is always returned, even when empty, so a rule ending in '|' or
        // with no body gets an empty production.
        yield return current.ToString();
    }

    static IEnumerable<string> RuleTokens(string text)
    {
        // A token is an angled name, quoted text with doubled quotes, or a run of other non-space
        // characters. Bare and quoted words are looked up the same way after unquoting.
        foreach (Match m in Regex.Matches(text, @"<[^>]+>|'(?:[^']|'')*'|[^\s<']+"))
            yield return m.Value;
    }

    static Rx Literal(string text, bool caseSensitive)
    {
        // Each character becomes one character set, folded for case as needed; empty text gives an
        // empty sequence.
        return Rx.Seq(text.Select(c => Rx.Set(CaseSet(c, caseSensitive))));
    }

    static CharSet CaseSet(int c, bool caseSensitive)
    {
        var set = CharSet.Range(c, c);
        // Codes at 0x10000 and above cannot be cast to char, so they are never folded. Case comes
        // from the invariant culture, so 'a' gives {a, A}.
        if (!caseSensitive && c < 0x10000)
        {
            var ch = (char)c;
            set = set.Union(CharSet.Range(char.ToUpperInvariant(ch), char.ToUpperInvariant(ch))).Union(CharSet.Range(char.ToLowerInvariant(ch), char.ToLowerInvariant(ch)));
        }
        return set;
    }

    // ---- set expressions: item (('+' | '-') item)*
    static CharSet ReadSet(string text, Dictionary<string, CharSet> sets)
    {
        // Operators apply left to right with no precedence: {A} + {B} - {C} is A joined with B,
        // then without C.
        var pos = 0;
        var result = ReadSetItem(text, ref pos, sets);
        while (true)
        {
            SkipSpace(text, ref pos);
            if (pos >= text.Length) return result;
            var op = text[pos++];
            var item = ReadSetItem(text, ref pos, sets);
            if (op == '+') result = result.Union(item);
            else if (op == '-') result = result.Minus(item);
            else throw new GrammarException("Unexpected '" + op + "' in the set " + text);
        }
    }

    static CharSet ReadSetItem(string text, ref int pos, Dictionary<string, CharSet> sets)
    {
        SkipSpace(text, ref pos);
        // Set definitions allow only bracket and brace items; quoted text outside brackets is
        // rejected here.
        if (pos < text.Length && text[pos] == '[') return ReadBracket(text, ref pos, true);
        if (pos < text.Length && text[pos] == '{') return ReadBraceSet(text, ref pos, sets);
        throw new GrammarException("A set item is expected in " + text);
    }

    static CharSet ReadBraceSet(string text, ref int pos, Dictionary<string, CharSet> sets)
    {
        var end = text.IndexOf('}', pos);
        if (end < 0) throw new GrammarException("Unclosed { in " + text);
        var name = text.Substring(pos + 1, end - pos - 1).Trim();
        pos = end + 1;
        // A brace holding &hex or #decimal codes is one code point or an inclusive range, so {&10
        // .. &1F} is 16 to 31. Any other brace content is looked up as a set name.
        var m = Regex.Match(name, @"^[&#]([0-9A-Fa-f]+)(?:\s*\.\.\s*[&#]([0-9A-Fa-f]+))?$");
        if (m.Success)
        {
            // Both ends of a range are read in the base chosen by the prefix of the first code.
            int Code(Group grp) => name[0] == '&' ? Convert.ToInt32(grp.Value, 16) : int.Parse(grp.Value);
            var from = Code(m.Groups[1]);
            return CharSet.Range(from, m.Groups[2].Success ? Code(m.Groups[2]) : from);
        }
        // The lookup sees only sets defined so far, plus the predefined ones.
        if (!sets.TryGetValue(name, out var set)) throw new GrammarException("Unknown set {" + name + "}.");
        return set;
    }

    /// <summary>[chars]: each character stands for itself; 'text' inside quotes too ('' is a quote).</summary>
    static CharSet ReadBracket(string text, ref int pos, bool caseSensitive)
    {
        var chars = new List<int[]>();
        pos++;
        while (pos < text.Length && text[pos] != ']')
        {
            if (text[pos] == '\'')
            {
                // A doubled quote is a literal quote. Otherwise the quoted text up to the closing
                // quote adds each of its characters, so ['x y'] holds x, space and y.
                if (pos + 1 < text.Length && text[pos + 1] == '\'') { chars.Add(new int[] { '\'', '\'' }); pos += 2; continue; }
                var end = pos + 1;
                var sb = new StringBuilder();
                while (end < text.Length)
                {
                    if (text[end] == '\'' && end + 1 < text.Length && text[end + 1] == '\'') { sb.Append('\''); end += 2; continue; }
                    if (text[end] == '\'') break;
                    sb.Append(text[end++]);
                }
                foreach (var c in sb.ToString()) chars.Add(new int[] { c, c });
                // If the closing quote is missing, end is past the text and the loop stops, so the
                // error reported is the unclosed '['.
                pos = end + 1;
                continue;
            }
            chars.Add(new int[] { text[pos], text[pos] });
            pos++;
        }
        // Running out of text before ']' is an error. The ']' itself is consumed so that the
        // caller resumes after it.
        if (pos >= text.Length) throw new GrammarException("Unclosed [ in " + text);
        pos++;
        return CharSet.Of(chars);
    }

    static void SkipSpace(string text, ref int pos)
    {
        while (pos < text.Length && char.IsWhiteSpace(text[pos])) pos++;
    }

    // ---- terminal patterns: alternatives of sequences of (item postfix*)
    static Rx ReadRegex(string text, Dictionary<string, CharSet> sets, bool caseSensitive, out bool fixedText)
    {
        // Alternatives bind loosest, then sequences, then postfix operators, so 'a' 'b' | {Digit}+
        // is either ab or one or more digits.
        var pos = 0;
        var rx = ReadAlternatives(text, ref pos, sets, caseSensitive);
        SkipSpace(text, ref pos);
        // Anything left after the whole pattern, such as a stray ')', is rejected here.
        if (pos < text.Length) throw new GrammarException("Unexpected '" + text.Substring(pos) + "' in " + text);
        fixedText = IsFixed(rx);
        return rx;
    }

    /// <summary>
    /// Fixed text is a single set, or a sequence of sets possibly nested, with no alternation or
    /// repetition. So 'begin' and [abc] are fixed text, while {Digit}+ and 'a' | 'b' are not.
    /// </summary>
    static bool IsFixed(Rx rx) => rx.Op == 'c' || (rx.Op == '.' && rx.Items.All(i => i.Op == 'c' || (i.Op == '.' && IsFixed(i))));

    static Rx ReadAlternatives(string text, ref int pos, Dictionary<string, CharSet> sets, bool caseSensitive)
    {
        var alternatives = new List<Rx> { ReadSequence(text, ref pos, sets, caseSensitive) };
        while (true)
        {
            SkipSpace(text, ref pos);
            if (pos >= text.Length || text[pos] != '|') break;
            pos++;
            alternatives.Add(ReadSequence(text, ref pos, sets, caseSensitive));
        }
        // A single alternative is returned bare, so IsFixed still sees its sequence or set.
        return alternatives.Count == 1 ? alternatives[0] : Rx.Alt(alternatives);
    }

    static Rx ReadSequence(string text, ref int pos, Dictionary<string, CharSet> sets, bool caseSensitive)
    {
        var items = new List<Rx>();
        while (true)
        {
            SkipSpace(text, ref pos);
            // A sequence stops at '|' or ')' and leaves them for the caller; an empty sequence
            // becomes a Seq with no items, which matches only empty text.
            if (pos >= text.Length || text[pos] == '|' || text[pos] == ')') break;
            Rx item;
            var c = text[pos];
            // A parenthesis recurses into full alternatives, and the matching ')' must follow.
            if (c == '(') { pos++; item = ReadAlternatives(text, ref pos, sets, caseSensitive); SkipSpace(text, ref pos); if (pos >= text.Length || text[pos] != ')') throw new GrammarException("Unclosed ( in " + text); pos++; }
            else if (c == '[') item = Rx.Set(CaseFold(ReadBracket(text, ref pos, caseSensitive), caseSensitive));
            else if (c == '{') item = Rx.Set(ReadBraceSet(text, ref pos, sets));
            else if (c == '\'' && pos + 1 < text.Length && text[pos + 1] == '\'')
            {
                // '' alone is the quote character
                pos += 2;
                item = Rx.Set(CharSet.Range('\'', '\''));
            }
            else if (c == '\'')
            {
                // A quoted literal: each doubled quote adds one quote character, and the text ends
                // at the first single quote.
                var end = pos + 1;
                var sb = new StringBuilder();
                while (end < text.Length)
                {
                    if (text[end] == '\'' && end + 1 < text.Length && text[end + 1] == '\'') { sb.Append('\''); end += 2; continue; }
                    if (text[end] == '\'') break;
                    sb.Append(text[end++]);
                }
                // pos moves past the closing quote.
                pos = end + 1;
                item = Literal(sb.ToString(), caseSensitive);
            }
            else if (char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == '-')
            {
                // A bare word runs over letters, digits, '_', '.' and '-', and matches its own
                // text just as quoted text does.
                var start = pos;
                while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_' || text[pos] == '.' || text[pos] == '-')) pos++;
                item = Literal(text.Substring(start, pos - start), caseSensitive);
            }
            else throw new GrammarException("Unexpected '" + c + "' in " + text);

            // Postfix operators wrap in the order written, so x+? is an optional one-or-more.
            while (pos < text.Length && (text[pos] == '*' || text[pos] == '+' || text[pos] == '?'))
                item = Rx.Repeat(text[pos++], item);
            items.Add(item);
        }
        // A single item is returned bare, for the same reason as a single alternative.
        return items.Count == 1 ? items[0] : Rx.Seq(items);
    }

    /// <summary>
    /// Folds case in bracket sets only; brace sets keep the set as named. Ranges of 256 characters
    /// or more stay as they are, while each character of a smaller range gains its upper- and
    /// lower-case forms.
    /// </summary>
    static CharSet CaseFold(CharSet set, bool caseSensitive)
    {
        if (caseSensitive) return set;
        var result = set;
        foreach (var r in set.Ranges.Where(r => r[1] - r[0] < 256))
            for (var c = r[0]; c <= r[1]; c++) result = result.Union(CaseSet(c, false));
        return result;
    }
}

// ---------------------------------------------------------------- tables
public class DfaState
{
    /// <summary>
    /// Accept is the terminal this state recognizes, or null. Each edge refers to a set in
    /// Tables.CharSets by index.
    /// </summary>
    public Sym Accept;
    public List<KeyValuePair<int, int>> Edges = new List<KeyValuePair<int, int>>();   // charset index -> state
}

/// <summary>
/// These numbers are written as action kinds in 'L' records.
/// </summary>
public enum ActionKind { Shift = 1, Reduce = 2, Goto = 3, Accept = 4 }

/// <summary>
/// CharSets is shared by all DFA states and holds no duplicates. Lalr holds one action table per
/// state, keyed by symbol index and sorted, so records come out in symbol order.
/// </summary>
public class Tables
{
    public List<CharSet> CharSets = new List<CharSet>();
    public List<DfaState> Dfa = new List<DfaState>();
    public List<SortedDictionary<int, KeyValuePair<ActionKind, int>>> Lalr = new List<SortedDictionary<int, KeyValuePair<ActionKind, int>>>();
}

/// <summary>
/// Builds both tables from one Grammar. nfa and tables are filled by Build and never cleared.
/// </summary>
public class TableBuilder
{
    readonly Grammar g;
    readonly Action<string> conflict;
    readonly Tables tables = new Tables();

    /// <summary>
    /// The callback receives one message per shift/reduce conflict; a reduce/reduce conflict throws
    /// instead.
    /// </summary>
    public TableBuilder(Grammar grammar, Action<string> shiftReduceConflict)
    {
        g = grammar;
        conflict = shiftReduceConflict;
    }

    public Tables Build()
    {
        // The two builds share no state. The DFA is built first, so a clash between terminals is
        // reported before any conflict in the rules.
        BuildDfa();
        BuildLalr();
        return tables;
    }

    // ---- DFA: Thompson NFA, then subsets over the elementary character intervals
    class NfaState
    {
        /// <summary>
        /// Empty holds moves that consume nothing; Edges are moves on any character of their set.
        /// Id is the position in nfa and is used to name subsets.
        /// </summary>
        public List<NfaState> Empty = new List<NfaState>();
        public List<KeyValuePair<CharSet, NfaState>> Edges = new List<KeyValuePair<CharSet, NfaState>>();
        public Sym Accept;
        public int Id;
    }

    readonly List<NfaState> nfa = new List<NfaState>();

    NfaState NewState() { var s = new NfaState { Id = nfa.Count }; nfa.Add(s); return s; }

    /// <summary>
    /// Adds the NFA for rx starting at from and returns the state where a match ends; callers
    /// attach whatever follows to that state.
    /// </summary>
    NfaState Compile(Rx rx, NfaState from)
    {
        switch (rx.Op)
        {
            case 'c':
                {
                    var to = NewState();
                    from.Edges.Add(new KeyValuePair<CharSet, NfaState>(rx.Chars, to));
                    return to;
                }
            case '.':
                // A sequence chains each item onto the end of the one before.
                foreach (var item in rx.Items) from = Compile(item, from);
                return from;
            case '|':
                {
                    var to = NewState();
                    // Every alternative starts at from, and its end steps without input to one
                    // shared end state.
                    foreach (var item in rx.Items) Compile(item, from).Empty.Add(to);
                    return to;
                }
            // For '*', '+' and '?', from steps into the item, and the item's end steps to the
            // exit. The loop back to the item's start is left out for '?', and the bypass from
            // from to the exit is left out for '+', so '?' matches zero or one time, '+' one or
            // more and '*' any number.
            default:
                {
                    var start = NewState();
                    from.Empty.Add(start);
                    var end = Compile(rx.Items[0], start);
                    var to = NewState();
                    end.Empty.Add(to);
                    if (rx.Op != '?') end.Empty.Add(start);
                    if (rx.Op != '+') from.Empty.Add(to);
                    return to;
                }
        }
    }

    /// <summary>
    /// Adds every state reachable by empty moves to the set, in place.
    /// </summary>
    void Closure(HashSet<int> states)
    {
        var stack = new Stack<int>(states);
        while (stack.Count > 0)
            foreach (var next in nfa[stack.Pop()].Empty)
                if (states.Add(next.Id)) stack.Push(next.Id);
    }

    /// <summary>
    /// Subset construction. All patterns hang off one root, and each pattern's end state records
    /// its symbol. The alphabet is cut into elementary intervals at every range edge, so all
    /// characters within one interval have the same moves, and testing the interval's first
    /// character is enough.
    /// </summary>
    void BuildDfa()
    {
        var root = NewState();
        foreach (var sym in g.Symbols.Where(s => s.Pattern != null))
            Compile(sym.Pattern, root).Accept = sym;

        var bounds = new SortedSet<int>();
        foreach (var s in nfa)
            foreach (var e in s.Edges)
                foreach (var r in e.Key.Ranges) { bounds.Add(r[0]); bounds.Add(r[1] + 1); }
        var points = bounds.ToList();

        var ids = new Dictionary<string, int>();
        var sets = new List<HashSet<int>>();
        var start = new HashSet<int> { root.Id };
        Closure(start);
        // A subset is named by its sorted NFA ids, so the same subset found twice maps to one DFA
        // state.
        string Key(HashSet<int> set) => string.Join(",", set.OrderBy(i => i));
        ids[Key(start)] = 0;
        sets.Add(start);
        var charSetIds = new Dictionary<string, int>();

        // sets grows while this loop runs, and each new subset found below becomes a later DFA
        // state. State numbers follow discovery order, with 0 as the start.
        for (var d = 0; d < sets.Count; d++)
        {
            var state = new DfaState { Accept = AcceptOf(sets[d]) };
            tables.Dfa.Add(state);
            var edges = sets[d].SelectMany(i => nfa[i].Edges).ToList();
            // Intervals leading to the same subset are gathered so that each state has one edge
            // per target, whose set joins all of them: 48-52 and 54-57 going to one target become
            // a set of two ranges.
            var byTarget = new Dictionary<string, KeyValuePair<HashSet<int>, List<int[]>>>();
            for (var p = 0; p + 1 < points.Count; p++)
            {
                var c = points[p];
                var target = new HashSet<int>(edges.Where(e => e.Key.Contains(c)).Select(e => e.Value.Id));
                if (target.Count == 0) continue;
                Closure(target);
                var key = Key(target);
                if (!byTarget.TryGetValue(key, out var entry))
                    byTarget[key] = entry = new KeyValuePair<HashSet<int>, List<int[]>>(target, new List<int[]>());
                entry.Value.Add(new[] { c, points[p + 1] - 1 });
            }
            foreach (var entry in byTarget)
            {
                if (!ids.TryGetValue(entry.Key, out var targetId))
                {
                    targetId = sets.Count;
                    ids[entry.Key] = targetId;
                    sets.Add(entry.Value.Key);
                }
                var chars = CharSet.Of(entry.Value.Value);
                // Equal sets from different states share one CharSets entry, found by Key.
                if (!charSetIds.TryGetValue(chars.Key, out var setId))
                {
                    setId = tables.CharSets.Count;
                    charSetIds[chars.Key] = setId;
                    tables.CharSets.Add(chars);
                }
                state.Edges.Add(new KeyValuePair<int, int>(setId, targetId));
            }
        }
    }

    /// <summary>
    /// If one terminal accepts, that terminal is the result. If several accept the same text, a
    /// single fixed-text one wins, as 'if' over an identifier pattern; otherwise the clash is an
    /// error, whether it is between several patterns or several fixed texts.
    /// </summary>
    Sym AcceptOf(HashSet<int> set)
    {
        var accepted = set.Select(i => nfa[i].Accept).Where(s => s != null).Distinct().ToList();
        if (accepted.Count <= 1) return accepted.FirstOrDefault();
        var fixedText = accepted.Where(s => s.FixedText).ToList();
        if (fixedText.Count == 1) return fixedText[0];
        if (fixedText.Count == 0 && accepted.Count > 1)
            throw new GrammarException("The terminals " + string.Join(", ", accepted.Select(s => s.Name)) + " accept the same text.");
        throw new GrammarException("The terminals " + string.Join(", ", fixedText.Select(s => s.Name)) + " are the same text.");
    }

    // ---- LALR(1): LR(0) states, lookaheads spread to a fixed point
    struct Item : IEquatable<Item>
    {
        /// <summary>
        /// Prod indexes the augmented list prods; Dot counts the handle symbols already seen.
        /// </summary>
        public int Prod, Dot;
        public Item(int prod, int dot) { Prod = prod; Dot = dot; }
        public bool Equals(Item o) => Prod == o.Prod && Dot == o.Dot;
        public override int GetHashCode() => Prod * 397 + Dot;
    }

    List<Prod> prods;                 // with the augmented rule last
    /// <summary>
    /// nullable and first are indexed by symbol index and have one extra slot for the augmented
    /// head.
    /// </summary>
    bool[] nullable;
    HashSet<int>[] first;

    /// <summary>
    /// Augments the grammar with S' ::= Start and computes nullable and FIRST to a fixed point. It
    /// then builds the LR(0) states, spreads lookaheads over their kernel items until none change,
    /// and finally fills the action tables.
    /// </summary>
    void BuildLalr()
    {
        // The augmented head's index is one past the real symbols. It never appears in a handle,
        // so no goto or action is ever keyed by it.
        var accept = new Prod { Index = g.Productions.Count, Head = new Sym { Name = "S'", Kind = SymKind.Nonterminal, Index = g.Symbols.Count } };
        accept.Handle.Add(g.Start);
        prods = g.Productions.Concat(new[] { accept }).ToList();
        var symbolCount = g.Symbols.Count + 1;

        nullable = new bool[symbolCount];
        first = Enumerable.Range(0, symbolCount).Select(_ => new HashSet<int>()).ToArray();
        // FIRST of a terminal, and of every other symbol that is not a nonterminal, is the symbol
        // itself.
        foreach (var s in g.Symbols.Where(s => s.Kind != SymKind.Nonterminal)) first[s.Index].Add(s.Index);
        for (var changed = true; changed;)
        {
            changed = false;
            foreach (var p in prods)
            {
                var h = p.Head.Index;
                var allNullable = true;
                // A handle adds the FIRST of each symbol up to and including the first one that is
                // not nullable; if no symbol stops it, the head is nullable. Example: A ::= B c
                // with B nullable puts FIRST(B) and c into FIRST(A).
                foreach (var s in p.Handle)
                {
                    foreach (var f in first[s.Index]) changed |= first[h].Add(f);
                    if (!nullable[s.Index]) { allNullable = false; break; }
                }
                if (allNullable && !nullable[h]) { nullable[h] = true; changed = true; }
            }
        }
        // Every nonterminal used in a handle is a rule head, as Read ensures, so lookups in byHead
        // cannot miss.
        var byHead = prods.GroupBy(p => p.Head.Index).ToDictionary(x => x.Key, x => x.ToList());

        // LR(0) states
        var kernels = new List<List<Item>>();
        var kernelIds = new Dictionary<string, int>();
        var gotos = new List<Dictionary<int, int>>();
        // A kernel is named by its sorted items, so the same kernel reached twice is one state.
        string KeyOf(List<Item> k) => string.Join(";", k.Select(i => i.Prod + "." + i.Dot).OrderBy(x => x, StringComparer.Ordinal));
        var k0 = new List<Item> { new Item(accept.Index, 0) };
        kernels.Add(k0);
        kernelIds[KeyOf(k0)] = 0;
        // The worklist grows as transitions find new kernels. gotos[s] maps a symbol index to the
        // successor state and is built in the same order as kernels.
        for (var s = 0; s < kernels.Count; s++)
        {
            var closure = Closure0(kernels[s], byHead);
            var next = new Dictionary<int, List<Item>>();
            // Items are grouped by the symbol after the dot; each group, with the dot advanced by
            // one, is the kernel of the successor on that symbol.
            foreach (var it in closure)
            {
                var handle = prods[it.Prod].Handle;
                if (it.Dot >= handle.Count) continue;
                var x = handle[it.Dot].Index;
                if (!next.TryGetValue(x, out var list)) next[x] = list = new List<Item>();
                list.Add(new Item(it.Prod, it.Dot + 1));
            }
            var gt = new Dictionary<int, int>();
            foreach (var kv in next)
            {
                var key = KeyOf(kv.Value);
                if (!kernelIds.TryGetValue(key, out var id))
                {
                    id = kernels.Count;
                    kernelIds[key] = id;
                    kernels.Add(kv.Value);
                }
                gt[kv.Key] = id;
            }
            gotos.Add(gt);
        }

        // Lookaheads of the kernel items, spread until nothing changes.
        var la = kernels.Select(k => k.ToDictionary(i => i, i => new HashSet<int>())).ToList();
        // Only the start item gets a lookahead at first, EOF; everything else is spread from it.
        la[0][k0[0]].Add(g.Eof.Index);
        var closures = new List<Dictionary<Item, HashSet<int>>>();
        // Every pass recomputes all closures from the current kernel lookaheads and copies each
        // item's lookaheads to its advanced item in the successor state. The last pass, which
        // changes nothing, leaves in closures the final closures that the actions read.
        for (var changed = true; changed;)
        {
            changed = false;
            closures.Clear();
            for (var s = 0; s < kernels.Count; s++)
            {
                var closure = Closure1(la[s], byHead);
                closures.Add(closure);
                foreach (var kv in closure)
                {
                    var handle = prods[kv.Key.Prod].Handle;
                    if (kv.Key.Dot >= handle.Count) continue;
                    // The successor always exists: the LR(0) pass made a goto for every symbol
                    // after a dot in this closure, and the advanced item is in that successor's
                    // kernel.
                    var target = la[gotos[s][handle[kv.Key.Dot].Index]];
                    var moved = target[new Item(kv.Key.Prod, kv.Key.Dot + 1)];
                    foreach (var t in kv.Value) changed |= moved.Add(t);
                }
            }
        }

        // Actions
        var conflicts = 0;
        // Each state's actions begin with shifts on terminals and gotos on nonterminals;
        // reductions for completed items are then added in rule order.
        for (var s = 0; s < kernels.Count; s++)
        {
            var actions = new SortedDictionary<int, KeyValuePair<ActionKind, int>>();
            foreach (var kv in gotos[s])
                actions[kv.Key] = new KeyValuePair<ActionKind, int>(g.Symbols[kv.Key].Kind == SymKind.Nonterminal ? ActionKind.Goto : ActionKind.Shift, kv.Value);
            foreach (var kv in closures[s].Where(c => c.Key.Dot == prods[c.Key.Prod].Handle.Count).OrderBy(c => c.Key.Prod))
            {
                foreach (var t in kv.Value)
                {
                    // Completing the augmented rule accepts; any other completed rule reduces by
                    // its index.
                    var action = kv.Key.Prod == accept.Index
                        ? new KeyValuePair<ActionKind, int>(ActionKind.Accept, 0)
                        : new KeyValuePair<ActionKind, int>(ActionKind.Reduce, kv.Key.Prod);
                    if (actions.TryGetValue(t, out var existing))
                    {
                        // Against a shift, the reduction is dropped and reported, so the shift
                        // stands. Any other clash, such as two reductions on one lookahead,
                        // throws.
                        if (existing.Key == ActionKind.Shift)
                        {
                            conflicts++;
                            conflict("shift-reduce conflict on " + g.Symbols[t].Name + " in state " + s + ": shift is taken over " + Text(prods[kv.Key.Prod]));
                            continue;
                        }
                        throw new GrammarException("reduce-reduce conflict on " + g.Symbols[t].Name + " in state " + s + ": " + Text(prods[existing.Value]) + " and " + Text(prods[kv.Key.Prod]));
                    }
                    actions[t] = action;
                }
            }
            tables.Lalr.Add(actions);
        }
    }

    /// <summary>
    /// Formats a rule for conflict messages, with angle brackets around nonterminals.
    /// </summary>
    static string Text(Prod p) => "<" + p.Head.Name + "> ::= " + string.Join(" ", p.Handle.Select(s => s.Kind == SymKind.Nonterminal ? "<" + s.Name + ">" : s.Name));

    /// <summary>
    /// LR(0) closure: each item with a nonterminal after the dot adds that nonterminal's rules with
    /// the dot at the start, each only once.
    /// </summary>
    List<Item> Closure0(List<Item> kernel, Dictionary<int, List<Prod>> byHead)
    {
        var result = new List<Item>(kernel);
        var seen = new HashSet<Item>(kernel);
        for (var i = 0; i < result.Count; i++)
        {
            var handle = prods[result[i].Prod].Handle;
            if (result[i].Dot >= handle.Count || handle[result[i].Dot].Kind != SymKind.Nonterminal) continue;
            foreach (var p in byHead[handle[result[i].Dot].Index])
                if (seen.Add(new Item(p.Index, 0))) result.Add(new Item(p.Index, 0));
        }
        return result;
    }

    /// <summary>
    /// LR(1) closure over the kernel lookaheads. The kernel sets are copied first, so closing a
    /// state does not change la.
    /// </summary>
    Dictionary<Item, HashSet<int>> Closure1(Dictionary<Item, HashSet<int>> kernel, Dictionary<int, List<Prod>> byHead)
    {
        var result = kernel.ToDictionary(kv => kv.Key, kv => new HashSet<int>(kv.Value));
        var work = new Queue<Item>(result.Keys);
        while (work.Count > 0)
        {
            var it = work.Dequeue();
            var handle = prods[it.Prod].Handle;
            if (it.Dot >= handle.Count || handle[it.Dot].Kind != SymKind.Nonterminal) continue;
            // Lookaheads of B ::= .γ: FIRST of what follows B, and this item's own when that can be empty.
            var follow = new HashSet<int>();
            var restNullable = true;
            for (var j = it.Dot + 1; j < handle.Count; j++)
            {
                follow.UnionWith(first[handle[j].Index]);
                if (!nullable[handle[j].Index]) { restNullable = false; break; }
            }
            // Example: for A ::= . B c with lookahead x, B's items get c; for A ::= . B they get x
            // itself.
            if (restNullable) follow.UnionWith(result[it]);
            foreach (var p in byHead[handle[it.Dot].Index])
            {
                var item = new Item(p.Index, 0);
                if (!result.TryGetValue(item, out var set)) { result[item] = set = new HashSet<int>(); work.Enqueue(item); }
                var before = set.Count;
                set.UnionWith(follow);
                // An item whose set grew is queued again, so its new lookaheads also reach the
                // items its own closure adds.
                if (set.Count != before && !work.Contains(item)) work.Enqueue(item);
            }
        }
        return result;
    }
}

// ---------------------------------------------------------------- writer of the .egt format
public static class EgtWriter
{
    /// <summary>
    /// Writes the records in a fixed order: header string, properties, counts, initial states,
    /// character sets, symbols, groups, rules, DFA states and LALR states. The counts in the 't'
    /// record match the number of records written after it.
    /// </summary>
    public static void Write(Stream stream, Grammar g, Tables t)
    {
        // Strings go through WriteString as 16-bit units rather than through the writer's
        // encoding.
        using (var w = new BinaryWriter(stream, Encoding.Unicode))
        {
            WriteString(w, "GOLD Parser Tables/v5.0");
            // Each property's position in this list is its record index. Missing properties are
            // written as empty text, and two of them are set here whatever the grammar says.
            var properties = new[] { "Name", "Version", "Author", "About", "Character Set", "Character Mapping", "Generated By", "Generated Date" };
            for (var i = 0; i < properties.Length; i++)
            {
                g.Properties.TryGetValue(properties[i], out var value);
                if (properties[i] == "Generated By") value = "tools/GrammarTables";
                if (properties[i] == "Character Mapping") value = "None";
                Record(w, 'p', i, properties[i], value ?? "");
            }
            Record(w, 't', g.Symbols.Count, t.CharSets.Count, g.Productions.Count, t.Dfa.Count, t.Lalr.Count, g.Groups.Count);
            // Initial states: both the DFA and the LALR table start at state 0.
            Record(w, 'I', 0, 0);
            for (var i = 0; i < t.CharSets.Count; i++)
            {
                // Set record: index, a 0 field, the number of ranges, an empty entry, then the
                // first and last code of each range.
                var entries = new List<object> { i, 0, t.CharSets[i].Ranges.Count, null };
                foreach (var r in t.CharSets[i].Ranges) { entries.Add(r[0]); entries.Add(r[1]); }
                Record(w, 'c', entries.ToArray());
            }
            foreach (var s in g.Symbols)
                Record(w, 'S', s.Index, s.Name, (int)s.Kind);
            for (var i = 0; i < g.Groups.Count; i++)
            {
                var grp = g.Groups[i];
                // Group record: g.Comment is always set when groups exist (see Read), and the
                // Closed flag is written as 1 or 0.
                Record(w, 'g', i, grp.Name, g.Comment.Index, grp.Start.Index, grp.End.Index, 1, grp.Closed ? 1 : 0, null, 0);
            }
            foreach (var p in g.Productions)
            {
                // Rule record: index, head, an empty entry, then the symbol index of each handle
                // symbol.
                var entries = new List<object> { p.Index, p.Head.Index, null };
                entries.AddRange(p.Handle.Select(s => (object)s.Index));
                Record(w, 'R', entries.ToArray());
            }
            for (var i = 0; i < t.Dfa.Count; i++)
            {
                var d = t.Dfa[i];
                // DFA record: index, whether the state accepts, the accepted symbol or 0, an empty
                // entry, then per edge a triple of set index, target state and an empty entry.
                var entries = new List<object> { i, d.Accept != null, d.Accept?.Index ?? 0, null };
                foreach (var e in d.Edges) { entries.Add(e.Key); entries.Add(e.Value); entries.Add(null); }
                Record(w, 'D', entries.ToArray());
            }
            for (var i = 0; i < t.Lalr.Count; i++)
            {
                var entries = new List<object> { i, null };
                // LALR record: per action, the symbol index, the kind number, a value (target
                // state for shift and goto, rule index for reduce, 0 for accept) and an empty
                // entry.
                foreach (var a in t.Lalr[i]) { entries.Add(a.Key); entries.Add((int)a.Value.Key); entries.Add(a.Value.Value); entries.Add(null); }
                Record(w, 'L', entries.ToArray());
            }
        }
    }

    /// <summary>
    /// Each record is 'M', the entry count including the kind, the kind as a byte entry, then the
    /// entries, each a type byte followed by its value: an empty entry for null, a byte for bool, a
    /// 16-bit value for int, and zero-terminated text for string.
    /// </summary>
    static void Record(BinaryWriter w, char kind, params object[] entries)
    {
        w.Write((byte)'M');
        w.Write((ushort)(entries.Length + 1));
        w.Write((byte)'b');
        w.Write((byte)kind);
        foreach (var e in entries)
        {
            switch (e)
            {
                case null: w.Write((byte)'E'); break;
                case bool b: w.Write((byte)'B'); w.Write((byte)(b ? 1 : 0)); break;
                case int n:
                    // Integers must fit in 16 unsigned bits, so a table with more than 65535
                    // states, sets, symbols or rules fails here.
                    if (n < 0 || n > ushort.MaxValue) throw new GrammarException("The table is too large for the format.");
                    w.Write((byte)'I'); w.Write((ushort)n); break;
                case string s: w.Write((byte)'S'); WriteString(w, s); break;
            }
        }
    }

    static void WriteString(BinaryWriter w, string s)
    {
        // Each UTF-16 unit is written as a 16-bit value in the writer's little-endian order, and a
        // zero unit ends the string.
        foreach (var c in s) w.Write((ushort)c);
        w.Write((ushort)0);
    }
}
