using ServiceStack.Text;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prirenor.Cloud.Catalog.Common.Cql
{
    /// <summary>
    /// CQL parser
    /// </summary>
    public class BasicCqlParser
    {
        /// <summary>
        /// Employ ServiceStack.Text to convert the CQL query in a tree-like 
        /// structure of SELECT clause objects.
        /// =================================================
        /// The Select class hierarchy works in a recursive way 
        /// so that the SELECT objects will be found nested within
        /// the children property of the parent SELECT.
        /// 
        /// This makes applying the queries quite easy because we start
        /// at the top select and make recursive calls to its children
        /// =================================================
        /// The original CQL format requires the JSON property names
        /// be lower case for a successful deserialization
        /// </summary>
        protected internal List<Select> ParseCqlExpresion(string cql, Guid? root = null)
        {
            // Only the top-level "select" array is read; each entry becomes a root Select.
            // Malformed JSON throws to the caller.
            JsonArrayObjects selects = JsonSerializer.DeserializeFromString<JsonObject>(cql).ArrayObjects("select");
            
            var ret = new List<Select>();
            foreach(JsonObject select in selects)
            {
                // Top-level selects are built with IncludeParent false, while children built below
                // get true.
                ret.Add(ParseSelect(select, false, root));
            }

            return ret;
        }

        /// <summary>
        /// Given a SELECT clause object, convert it to its equivalent Select object.
        /// </summary>
        /// <param name="clause"></param>
        /// <returns>Select</returns>
        protected Select ParseSelect(JsonObject clause, bool includeParent, Guid? root)
        {
            var select = new Select();
            select.Filter = new Where();
            select.IncludeParent = includeParent;   // Using the .Children property of the SELECT object is the way we tell the respositories to include sub-catalogs in their query

            // A "data" value of "*" asks for full content. Any other non-empty value except
            // "#FIELDS#" is treated as a data tag filter.
            if (clause["data"] == "*")
                select.IncludeContent = true;
            else if (clause["data"] != null && clause["data"] != "#FIELDS#" && clause["data"].Length > 0)
            {
                select.IncludeTags = true;                    // Need to LEFT JOIN taglines if we want to filter on data tags
                select.IncludeDataTag = true;                 // Need to include dt field in model
                select.Filter.DataTagFilter = clause["data"];
            }

            // The type must be set before ParseWhere runs, because ParseTags copies Filter.Type
            // into its index include.
            ParseType(clause, select.Filter);

            if (clause.ContainsKey("children"))
            {
                foreach (JsonObject child in clause.ArrayObjects("children"))
                {
                    // Children are parsed recursively with the same root, so the root filter
                    // applies at every level of the tree.
                    select.Children.Add(ParseSelect(child, true, root));
                }
            }


            if (root.HasValue)
            {
                // The root argument is applied before ParseWhere and ParseIndex, so a "root" in
                // the clause's where or index overrides it.
                select.Filter.Root = root;
            }

            ParseWhere(clause, select);
            // The index is parsed after where, so its "id" and "root" override those from where,
            // and its "include" list replaces the one ParseTags set.
            ParseIndex(clause, select, select.Filter);

            return select;
        }


        /// <summary>
        /// Parses an incomin cql index item and set it into the select and the filter
        /// </summary>
        /// <param name="clause">CQL query clause</param>
        /// <param name="select">Select to assign values</param>
        /// <param name="filter">Generic Where</param>
        protected void ParseIndex(JsonObject clause, Select select, Where filter)
        {
            if (clause.ContainsKey("index"))
            {
                var index = clause.Object("index");
                // Values are deserialized from their raw JSON text, so the name must be a JSON
                // string.
                filter.Index = JsonSerializer.DeserializeFromString<string>(index["name"]);

                select.IncludeIndexes = true;

                if (index.ContainsKey("id"))
                {
                    var gs = JsonSerializer.DeserializeFromString<List<string>>(index["id"]);
                    // Guid.Parse throws on any malformed id, which aborts the whole parse.
                    filter.Guids = gs.Select(Guid.Parse).ToList();
                }

                if (index.ContainsKey("root"))
                {
                    filter.Root = JsonSerializer.DeserializeFromString<Guid>(index["root"]);
                }
                
                if (index.ContainsKey("include"))
                {
                    ParseIndexIncludes(index, select, filter);
                }
            }
        }

        /// <summary>
        /// Parses an incoming cql Where item and set it into the select
        /// </summary>
        /// <param name="clause">CQL query clause</param>
        /// <param name="select">Select to assign values</param>
        protected void ParseWhere(JsonObject clause, Select select)
        {
            if (clause.ContainsKey("where"))
            {
                var where = clause.Object("where");

                if (where.ContainsKey("id"))
                {
                    var gs = JsonSerializer.DeserializeFromString<List<string>>(where["id"]);
                    // Ids must be valid guid strings, because Guid.Parse throws on bad input.
                    select.Filter.Guids = gs.Select(Guid.Parse).ToList();
                }

                if (where.ContainsKey("root"))
                {
                    select.Filter.Root = JsonSerializer.DeserializeFromString<Guid>(where["root"]);
                }

                if (where.ContainsKey("parentId"))
                {
                    var gs = JsonSerializer.DeserializeFromString<List<string>>(where["parentId"]);
                    select.Filter.ParentGuids = gs.Select(Guid.Parse).ToList();
                }

                if (where.ContainsKey("name"))
                {
                    select.Filter.Name = JsonSerializer.DeserializeFromString<string>(where["name"]);
                }

                if (where.ContainsKey("tags"))
                {
                    ParseTags(where, select);

                }
            }
        }

        /// <summary>
        /// Parses the tags of an incoming cql Where item and set them into the select
        /// </summary>
        /// <param name="where">CQL query clause</param>
        /// <param name="select">Select to assign values</param>
        protected void ParseTags(JsonObject where, Select select)
        {
            if (where.ContainsKey("tags"))
            {
                // Tags in a where clause become a single index include with the select's own type.
                var idx = new WhereIndexInclude
                {
                    Type = select.Filter.Type
                };

                // This replaces any existing include list rather than adding to it.
                select.Filter.IndexIncludes = new List<WhereIndexInclude>
                {
                    idx
                };

                select.IncludeTags = true;                    // Need to LEFT JOIN taglines if we want to filter on data tags
                var expEvaluator = new ExpressionEvaluator.ExpressionParser();
                var tags = JsonSerializer.DeserializeFromString<string>(where["tags"]);

                // Parsing fills VariableLiterals, which are then read to number the tags.
                expEvaluator.ParseExpression(tags);
                var pos = 0;
                // The parse has found the tags that we must import
                idx.TagExpression = new TagExpression();
                foreach (var tag in expEvaluator.VariableLiterals.Values)
                {
                    // Each variable is given a positional placeholder, for example the first tag
                    // becomes "{0}" and the third "{2}". Tags lists the names in the same order so
                    // the placeholders can be filled later.
                    tag.Alias = "{" + pos + "}";
                    idx.TagExpression.Tags.Add(tag.GetName());
                    pos++;
                }

                // GetExpression(true) must run after the aliases are assigned, or the placeholders
                // will not appear in the expression.
                idx.TagExpression.Expression = expEvaluator.GetExpression(true);
                idx.TagExpression.OriginalExpression = tags;
            }
        }


        /// <summary>
        /// Parses an incomin cql type item and set it into the filter
        /// </summary>
        /// <param name="clause">CQL query clause</param>
        /// <param name="filter">Generic Where</param>
        protected void ParseType(JsonObject clause, Where filter)
        {
            if (clause.ContainsKey("type"))
            {
                filter.Type = clause["type"];
            }
        }



        /// <summary>
        /// Parses the includes metadata in the indexes
        /// </summary>
        /// <param name="index"></param>
        /// <param name="select"></param>
        /// <param name="filter"></param>
        protected void ParseIndexIncludes(JsonObject index, Select select, Where filter)
        {
            // Each include entry needs a "type"; the include list is rebuilt, so any earlier list
            // is discarded.
            JsonArrayObjects includes = index.ArrayObjects("include");
            filter.IndexIncludes = new List<WhereIndexInclude>();

            foreach (JsonObject include in includes)
            {
                var indexInclude = new WhereIndexInclude();

                var iType = JsonSerializer.DeserializeFromString<string>(include["type"]);

                indexInclude.Type = iType;

                ParseIndexIncludeTags(include, select, indexInclude);

                filter.IndexIncludes.Add(indexInclude);
            }
        }

        /// <summary>
        /// Parses an incomin cql index include item and set it into the respective include
        /// </summary>
        /// <param name="include">Json Object fro CQL</param>
        /// <param name="select">Current Select object with sub clauses</param>
        /// <param name="indexInclude">WhereIndexInclude to set values</param>
        protected void ParseIndexIncludeTags(JsonObject include, Select select, WhereIndexInclude indexInclude)
        {
            if (include.ContainsKey("tags"))
            {
                select.IncludeTags = true;                    // Need to LEFT JOIN taglines if we want to filter on data tags
                var expEvaluator = new ExpressionEvaluator.ExpressionParser();
                var tags = JsonSerializer.DeserializeFromString<string>(include["tags"]);
                expEvaluator.ParseExpression(tags);
                var pos = 0;
                // The parse has found the tags that we must import
                indexInclude.TagExpression = new TagExpression();
                foreach (var tag in expEvaluator.VariableLiterals.Values)
                {
                    // Placeholders start again at "{0}" for each include, so the numbering only
                    // holds within one tag expression.
                    tag.Alias = "{" + pos + "}";
                    indexInclude.TagExpression.Tags.Add(tag.GetName());

                    // Quote boolean and numeric parameters
                    var literal = tag.GetVariableLiteralValue();
                    
                    if (literal != null)
                    {
                        if (literal is ExpressionEvaluator.Elements.Literals.BooleanLiteral ||
                            literal is ExpressionEvaluator.Elements.Literals.NumericLiteral)
                        {
                            // Boolean and numeric values are wrapped in single quotes, so they are
                            // compared as quoted text in the generated expression.
                            literal.Alias = "'" + literal + "'";
                        }                        
                    }

                    pos++;
                }

                indexInclude.TagExpression.OriginalExpression = tags;
                // The expression is built last, after all aliases and quotes are applied.
                indexInclude.TagExpression.Expression = expEvaluator.GetExpression(true);
            }
        }

        // Begin -- Helper classes
        /// <summary>
        /// A "flat" representation of a SELECT clause
        /// </summary>
        protected internal class Select
        {
            /// <summary>
            /// Children starts empty so the parser can add to it without a null check. Filter must
            /// be set by the parser.
            /// </summary>
            public Select()
            {
                Children = new List<Select>();
            }

            internal bool IncludeContent { get; set; }
            internal bool IncludeDataTag { get; set; }
            internal bool IncludeTags { get; set; }
            internal bool IncludeParent { get; set; }
            internal bool IncludeIndexes { get; set; }

            internal List<Select> Children { get; set; }
            internal Where Filter { get; set; }
        }

        /// <summary>
        /// A tree-like structure of WHERE conditions that can be applied
        /// to a SQL query.
        /// </summary>
        protected internal class Where
        {

            internal string Type { get; set; }
            internal List<Guid> Guids { get; set; }
            internal List<Guid> ParentGuids { get; set; }
            internal Guid? Root { get; set; }
            internal string Index { get; set; }
            /// <summary>
            /// True exactly when an index name was given.
            /// </summary>
            internal bool ContainsIndex { get { return Index != null; } }
            internal string Name { get; set; }
            internal string DataTagFilter { get; set; }
            internal List<WhereIndexInclude> IndexIncludes { get; set; }


        }

        /// <summary>
        /// A tree-like structure of indexes and their where conditions
        /// </summary>
        protected internal class WhereIndexInclude
        {
            internal string Type { get; set; }
            internal TagExpression TagExpression { get; set; }
        }

        /// <summary>
        /// Tags[i] holds the name for placeholder "{i}" in Expression. OriginalExpression keeps the
        /// unaliased input.
        /// </summary>
        protected internal class TagExpression
        {

            public TagExpression()
            {
                Tags = new List<string>();
            }
            internal string Expression { get; set; }
            internal string OriginalExpression { get; set; }
            internal List<string> Tags { get; set; }

        }
        // End -- Helper classes
    }
}
