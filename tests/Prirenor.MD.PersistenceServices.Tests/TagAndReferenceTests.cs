/*
 * Tests the query helper's tag filtering and three content serialization paths. Helper builds a
 * QueryHelper whose fake IQueryUtil resolves a condition's tag id from its left-hand text and
 * passes the trimmed right-hand text back through the fourth argument. The where theory gives an
 * object two tags and checks the helper's verdict. The other tests run XML content through
 * ReferenceParser and InternalParser, and a JSON object through XPathResolver, then check what was
 * written back.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Newtonsoft.Json.Linq;
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Exceptions;
using Prirenor.Catalog.Interfaces;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.MD.Persistence;
using Prirenor.MD.PersistenceServices.Catalog.QueryLanguage;
using Prirenor.MD.PersistenceServices.Catalog.Serialization;
using XPathResolver = Prirenor.MD.PersistenceServices.Catalog.Serialization.Json.XPathResolver;
using Xunit;

namespace Prirenor.MD.PersistenceServices.Tests
{
    public class TagAndReferenceTests
    {
        /// <summary>
        /// These ids are random, but being static they stay fixed for the whole run. GetTagId maps
        /// "kind" to KindTag and any other name to SizeTag, so "size" and "missing" both resolve to
        /// SizeTag.
        /// </summary>
        private static readonly Guid KindTag = Guid.NewGuid();
        private static readonly Guid SizeTag = Guid.NewGuid();

        // The tag is named on the left of each condition; the value is on the right.
        private static QueryHelper Helper()
        {
            var queryUtil = new Fake<IQueryUtil>().On("GetTagId", a =>
            {
                var node = (ExpressionNode)a[1];
                // The fourth argument is the method's out slot; setting it hands the condition's
                // value back to the helper.
                a[3] = node.RightNode.Value.Trim();
                return node.LeftNode.Value.Trim() == "kind" ? KindTag : SizeTag;
            }).Object;
            return new QueryHelper(new ExpressionParser(), new PropertyWhereParser(new PropertyWhereLogicalSingleExpression()), queryUtil);
        }

        // An object matches an And of two tag conditions only when both hold; an In on a tag the
        // object has no value for is no match.
        [Theory]
        [InlineData("kind = 'a' AND size = '2'", false)]
        [InlineData("kind = 'a' AND size = '1'", true)]
        [InlineData("kind = 'b' OR size = '1'", true)]
        [InlineData("kind = 'a' AND missing IN ('x','y')", false)]
        public void TagConditionsOfAWhereAreCombinedByTheirOperator(string tags, bool expected)
        {
            // The object starts with kind = "a" and size = "1". For "kind = 'a' AND size = '2'",
            // kind matches but size does not, so the And yields false. For "kind = 'b' OR size =
            // '1'", the size condition alone makes the Or true.
            var obj = new CatalogObject(Guid.NewGuid(), "Item", Objects.All);
            obj.Tags.Add(new IndexValue(obj.Id, KindTag, "kind", "a"));
            obj.Tags.Add(new IndexValue(obj.Id, SizeTag, "size", "1"));
            // Removing index 1 drops the size tag, so the object has no value under SizeTag, which
            // is what "missing" resolves to; the In then cannot match.
            if (tags.Contains("missing"))
                obj.Tags.RemoveAt(1);

            var item = new SelectItem { Type = Objects.All, Where = new Where { Tags = tags } };

            Assert.Equal(expected, Helper().EvalWhere(obj, item, null, null));
        }

        // Two references under the same parent are both swapped for pointers, and their siblings
        // stay in place.
        [Fact]
        public void ReferencesSharingAParentAreAllSavedAsPointers()
        {
            Guid first = Guid.NewGuid(), second = Guid.NewGuid();
            // The schema is empty, so only the tag reference added next decides which nodes the
            // parser treats as references.
            var parser = new ReferenceParser(new Schema("<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"/>"));
            // The path selects both Ref elements under one Refs parent, while the Note sibling
            // stays outside the path.
            parser.Tags.Add(new TagReference(Guid.NewGuid(), "Ref", "/Form/Refs/Ref"));
            var obj = new CatalogObject(Guid.NewGuid(), "Form", Objects.All);
            var content = "<Form><Refs><Ref>" + first + "</Ref><Ref>" + second + "</Ref><Note>kept</Note></Refs></Form>";

            // Serialize rewrites content in place through the ref parameter and records a
            // Reference on obj for each pointer it writes.
            parser.Serialize(obj, ref content);

            var doc = new XmlDocument();
            doc.LoadXml(content);
            var refs = doc.SelectNodes("/Form/Refs/Ref");
            Assert.Equal(2, refs.Count);
            // The references are recorded in document order, each keeping the original guid as its
            // Target.
            Assert.Equal(new[] { first, second }, obj.References.ConvertAll(r => r.Target));
            Assert.Equal(obj.References[0].Pointer.ToString(), refs[0].InnerText);
            Assert.Equal(obj.References[1].Pointer.ToString(), refs[1].InnerText);
            Assert.Equal("kept", doc.SelectSingleNode("/Form/Refs/Note").InnerText);
        }

        // A name holding '&' or '<' comes back into the content as its literal text.
        [Fact]
        public void ANameWithMarkupCharactersIsRestoredAsText()
        {
            var obj = new CatalogObject(Guid.NewGuid(), "Sales & <Marketing>", Objects.All);
            var content = "<Form />";

            // Deserialize writes the object's name into the content, which starts with no Name
            // element.
            new InternalParser(new Schema("<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"/>")).Deserialize(obj, ref content);

            var doc = new XmlDocument();
            doc.LoadXml(content);
            // InnerText decodes entities, so getting the exact name back shows that '&' and '<'
            // were escaped and not inserted as markup.
            Assert.Equal("Sales & <Marketing>", doc.SelectSingleNode("/Form/Name").InnerText);
        }

        // An xpath with both a context entity and a scope definition gets both real targets back.
        [Fact]
        public void AnXPathWithContextAndScopeLoadsBothTargets()
        {
            Guid contextPointer = Guid.NewGuid(), scopePointer = Guid.NewGuid();
            Guid context = Guid.NewGuid(), scope = Guid.NewGuid();
            var obj = new CatalogObject(Guid.NewGuid(), "Form", Objects.All);
            // Each Reference links a pointer, held in the JSON, to its real target, with the
            // object's id as the owner.
            obj.References.Add(new Reference(contextPointer, obj.Id, context));
            obj.References.Add(new Reference(scopePointer, obj.Id, scope));
            // The fake xpath parser returns its first argument unchanged, so only the pointer
            // swaps are observed.
            var xpathParser = new Fake<IGlobalXPathParser>().On("Deserialize", a => (string)a[0]).Object;
            var json = JObject.Parse("{\"xpath\":\"Customer.Name\",\"contextentity\":\"" + contextPointer + "\",\"scopedefinition\":\"" + scopePointer + "\"}");

            new XPathResolver(xpathParser).Deserialize(obj, json);

            // Both pointers in the JSON were replaced by their targets.
            Assert.Equal(context.ToString(), (string)json["contextentity"]);
            Assert.Equal(scope.ToString(), (string)json["scopedefinition"]);
        }
    }
}
