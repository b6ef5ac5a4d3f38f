/*
 * Checks XPathProcessor on a Form whose definition sets containsXPath. The helpers wrap a path, or
 * a whole control, in content JSON and run Process with a fake IContextValidator. They return the
 * same object, whose ContentWithReferences holds the rewritten text. The fake resolves only the
 * four names in Objects through GetChildByName and answers GetRelatedEntity with a new id each
 * time.
 */
using System;
using System.Collections.Generic;
using Prirenor.Cloud.Catalog.Client.Processor.XPath;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Exceptions.Client;
using Prirenor.Cloud.Catalog.Common.ObjectDefinition;
using Prirenor.Cloud.Catalog.Common.Processor.XPath;
using Prirenor.Cloud.Catalog.Common.XPath.Exceptions;
using Xunit;

namespace Prirenor.Cloud.Catalog.Client.Tests
{
    /// <summary>
    /// The catalog's XPath queries: XPathProcessor finds the baxpath blocks of an object's content,
    /// parses each path with 079's grammar (xpath.grm) and writes it with the referenced objects'
    /// ids. The names are looked up through the context validator, answered here in place of the
    /// client cache.
    /// </summary>
    public class XPathProcessorTests
    {
        private static readonly Guid Root = Guid.NewGuid();
        private static readonly Guid Case = Guid.NewGuid();
        /// <summary>
        /// Static, so the ids built into the content and those in the expected strings are the
        /// same.
        /// </summary>
        private static readonly Dictionary<string, Guid> Objects = new Dictionary<string, Guid>
        {
            ["Customer"] = Guid.NewGuid(), ["Orders"] = Guid.NewGuid(), ["Amount"] = Guid.NewGuid(), ["Total"] = Guid.NewGuid()
        };

        private static CatalogObject Process(string xpath)
        {
            return ProcessContent("{\"control\":{\"baxpath\":{\"xpath\":\"" + xpath + "\",\"contextentity\":\"" + Case + "\"}}}");
        }

        private static CatalogObject ProcessContent(string content)
        {
            // The third argument is read as the name asked for; a name not in Objects gets null.
            var validator = new Fake<IContextValidator>()
                .On("GetChildByName", args => Objects.TryGetValue((string)args[2], out var id) ? new XPathFinding { ElementFound = id } : null)
                .On("GetRelatedEntity", args => (Guid?)Guid.NewGuid());
            var definitions = new ObjectDefinitionManager("[{\"id\":1,\"type\":\"Form\",\"containsXPath\":true}]", DateTime.Now);
            var form = new CatalogObject
            {
                Type = "Form",
                Content = content
            };

            new XPathProcessor(definitions, validator.Object).Process(Root, form, null, new List<CatalogObject>());
            return form;
        }

        [Fact]
        public void PathsInTheContentBecomeReferences()
        {
            var form = Process("Customer.Orders[Amount > 10].Total");

            // Each name is replaced by its id in N format (no dashes), while the operator and the
            // literal 10 stay as written.
            var ids = string.Format("{0:N}.{1:N}[{2:N} > 10].{3:N}", Objects["Customer"], Objects["Orders"], Objects["Amount"], Objects["Total"]);
            Assert.Contains("\"xpath\":\"" + ids + "\"", form.ContentWithReferences);
            Assert.Contains("\"references\":[", form.ContentWithReferences);
        }

        // A filter bound to a scope definition keeps that key, in either key order.
        [Theory]
        [InlineData("{{\"bafilter\":{{\"filter\":\"Amount > 10\",\"scopedefinition\":\"{0}\"}}}}")]
        [InlineData("{{\"bafilter\":{{\"scopedefinition\":\"{0}\",\"filter\":\"Amount > 10\"}}}}")]
        public void AFilterKeepsItsScopeDefinition(string filter)
        {
            // Doubled braces in the pattern become literal braces once Format fills Case into
            // scopedefinition.
            var form = ProcessContent("{\"control\":" + string.Format(filter, Case) + "}");

            Assert.Contains("\"scopedefinition\":\"" + Case + "\"", form.ContentWithReferences);
            // No contextentity key is added when the filter already names its scope definition.
            Assert.DoesNotContain("contextentity", form.ContentWithReferences);
        }

        [Fact]
        public void AMalformedPathIsNotResolved()
        {
            // A dot followed directly by a bracket does not parse, and the parser's exception is
            // kept as the inner exception.
            var ex = Assert.Throws<CatalogXPathNotResolvedException>(() => Process("Customer.[Amount]"));

            Assert.IsType<XPathParserException>(ex.InnerException);
        }
    }
}
