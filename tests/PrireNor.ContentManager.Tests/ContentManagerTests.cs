/*
 * Drives the content manager against an in-process CMIS web-services server. Each test starts a
 * FakeCmisServer with a handler that maps a service name and SOAP operation to a reply body. It
 * builds a CECMManager from parameters that point at the server's URL, calls the manager, then
 * asserts on the result and on the SOAP requests the server recorded in order. StandardRepository
 * keeps created contents in a dictionary the test owns, so a createDocument followed by
 * getContentStream returns the same bytes. Settings are set once in the static constructor, before
 * any configuration is built, and the assembly attribute runs the tests one at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;
using PrireNor.ContentManager.CMIS;
using PrireNor.ContentManager.ExceptionManagement;
using PrireNor.Defs;
using Prirenor.Metadata.ECM;
using Prirenor.Settings;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrireNor.ContentManager.Tests
{
    public class ContentManagerTests
    {
        /// <summary>
        /// Shortcuts to the server's CMIS messaging and core namespaces, used to read elements of
        /// the recorded requests.
        /// </summary>
        private static readonly XNamespace Msg = FakeCmisServer.Msg;
        private static readonly XNamespace Core = FakeCmisServer.Core;

        /// <summary>
        /// Runs once per test run, ahead of every test that builds a configuration or a manager,
        /// and sets the settings source to the app config file with an empty set of values.
        /// </summary>
        static ContentManagerTests()
        {
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
            CSettingsFactory.Initialize(new Hashtable());
        }

        /// <summary>
        /// The arguments are positional. The user name "ecm" is the one the checked-out theory
        /// expects to be treated as the owner. The values repo1, folder-1 and my:document match
        /// what the fake repository answers and what the create assertions check.
        /// </summary>
        private static ECMConfigurationParameters Parameters(string url)
        {
            return new ECMConfigurationParameters("", "Test repository", url, "ecm", "secret", "repo1", "folder-1", "my:document");
        }

        /// <summary>
        /// A getRepositories reply that lists the single repository, repo1, which Parameters names.
        /// </summary>
        private const string Repositories = "<getRepositoriesResponse xmlns=\"" + FakeCmisServer.Msg + "\"><repositories><repositoryId>repo1</repositoryId><repositoryName>Repository</repositoryName></repositories></getRepositoriesResponse>";

        /// <summary>
        /// A repository answering on the CMIS service names under any address form ("ObjectService",
        /// "ObjectService.svc/basic", ...): type my:document has a string
        /// property my:title; query finds the given object id (none when null); objects keep the
        /// content they were created with.
        /// </summary>
        private static Func<string, string, XElement, string> StandardRepository(string existingId, Dictionary<string, string> contents)
        {
            return (path, operation, request) =>
            {
                // Reduces any address form to the bare service name. For example,
                // "/cmis/ObjectService.svc/basic" loses "/cmis/", then splits on '.' and '/' to
                // give "ObjectService". "/cmis/ObjectService" gives the same name.
                string service = path.Substring("/cmis/".Length).Split('.', '/')[0];
                switch (service + "." + operation)
                {
                    case "RepositoryService.getRepositories":
                        return Repositories;
                    case "RepositoryService.getTypeDefinition":
                        // Declares my:title as a single-valued, read-write string, which is the
                        // property the Title helper fills, along with the read-only cmis:objectId.
                        return "<getTypeDefinitionResponse xmlns=\"" + FakeCmisServer.Msg + "\"><type xmlns:c=\"" + FakeCmisServer.Core + "\"><c:id>my:document</c:id>" +
                            "<c:propertyStringDefinition><c:id>my:title</c:id><c:localName>title</c:localName><c:displayName>Title</c:displayName><c:propertyType>string</c:propertyType><c:cardinality>single</c:cardinality><c:updatability>readwrite</c:updatability><c:required>false</c:required></c:propertyStringDefinition>" +
                            "<c:propertyIdDefinition><c:id>cmis:objectId</c:id><c:propertyType>id</c:propertyType><c:cardinality>single</c:cardinality><c:updatability>readonly</c:updatability></c:propertyIdDefinition>" +
                            "</type></getTypeDefinitionResponse>";
                    case "DiscoveryService.query":
                        // With a null existingId the outer objects element stays empty, meaning no
                        // document of that name is in the folder. Otherwise one object carries the
                        // id in cmis:objectId.
                        return "<queryResponse xmlns=\"" + FakeCmisServer.Msg + "\"><objects>" + (existingId == null ? "" :
                            "<objects xmlns:c=\"" + FakeCmisServer.Core + "\"><c:properties><c:propertyId propertyDefinitionId=\"cmis:objectId\"><c:value>" + existingId + "</c:value></c:propertyId></c:properties></objects>") +
                            "</objects></queryResponse>";
                    case "ObjectService.deleteObject":
                        return "<deleteObjectResponse xmlns=\"" + FakeCmisServer.Msg + "\"/>";
                    case "ObjectService.createDocument":
                        // Ids count from the dictionary size, so the first document created is
                        // doc-1 and the second is doc-2, as long as entries are only added here.
                        string id = "doc-" + (contents.Count + 1);
                        // Keeps the stream element's text exactly as sent, so getContentStream can
                        // return it unchanged.
                        contents[id] = request.Element(Msg + "contentStream").Element(Msg + "stream").Value;
                        return "<createDocumentResponse xmlns=\"" + FakeCmisServer.Msg + "\"><objectId>" + id + "</objectId></createDocumentResponse>";
                    case "ObjectService.getContentStream":
                        string objectId = request.Element(Msg + "objectId").Value;
                        // An id that was never created throws KeyNotFoundException from the
                        // dictionary. The length element is always 0, whatever the content.
                        return "<getContentStreamResponse xmlns=\"" + FakeCmisServer.Msg + "\"><contentStream><length>0</length><mimeType>text/plain</mimeType><stream>" + contents[objectId] + "</stream></contentStream></getContentStreamResponse>";
                    default:
                        // Any other service or operation gets null, which the server turns into an
                        // HTTP 404.
                        return null;
                }
            };
        }

        /// <summary>
        /// Metadata for a single property: a dictionary keyed by the property id, whose value
        /// carries that same id and the given text.
        /// </summary>
        private static Dictionary<string, ECMFileUploadMetadata> Title(string title)
        {
            var metadata = new ECMFileUploadMetadata();
            metadata.setMetadataId("my:title");
            metadata.setValue(title);
            return new Dictionary<string, ECMFileUploadMetadata> { { "my:title", metadata } };
        }

        private static string PropertyValue(XElement properties, string id)
        {
            // Picks the one child whose propertyDefinitionId matches and returns its value text.
            // Single throws when there is no match or more than one.
            return properties.Elements().Single(p => (string)p.Attribute("propertyDefinitionId") == id).Element(Core + "value").Value;
        }

        [Fact]
        public void CreatesAFileInTheRepositoryAndGetsItsContentBack()
        {
            var contents = new Dictionary<string, string>();
            using (var server = new FakeCmisServer(StandardRepository(null, contents)))
            {
                CECMConfiguration configuration = CECMConfigurationFactory.getECMConfigurationBuilder(Parameters(server.Url));
                var manager = new CECMManager(configuration);
                byte[] content = Encoding.UTF8.GetBytes("quarterly figures");

                string id = manager.CreateFile("report.txt", content, Title("Q3 report"), 12, 0);

                Assert.Equal("doc-1", id);
                Assert.Equal(content, manager.GetFileContent(id));
                // The first configuration tried (SharePoint) answered, so it is the one in use.
                Assert.Equal(ContentManagerType.SHAREPOINT, configuration.ContentManagerType);
                // Every recorded path contains ".svc/basic", so no request was sent in another
                // address form.
                Assert.All(server.Requests, r => Assert.Contains(".svc/basic", r.Item1));
                XElement create = server.Requests.Single(r => r.Item2 == "createDocument").Item3;
                Assert.Equal("repo1", create.Element(Msg + "repositoryId").Value);
                Assert.Equal("folder-1", create.Element(Msg + "folderId").Value);
                Assert.Equal("major", create.Element(Msg + "versioningState").Value);
                XElement properties = create.Element(Msg + "properties");
                Assert.Equal("Q3 report", PropertyValue(properties, "my:title"));
                Assert.Equal("my:document", PropertyValue(properties, "cmis:objectTypeId"));
                Assert.Equal("report.txt", PropertyValue(properties, "cmis:name"));
                Assert.Equal("report.txt", create.Element(Msg + "contentStream").Element(Msg + "filename").Value);
            }
        }

        [Fact]
        public void CreatingAFileDeletesTheSameNamedFileOfTheFolderFirst()
        {
            var contents = new Dictionary<string, string>();
            using (var server = new FakeCmisServer(StandardRepository("old-7", contents)))
            {
                // Builds the CMIS configuration directly instead of going through the factory.
                var manager = new CECMManager(new CECMConfigurationBuilderCMIS(Parameters(server.Url)).build());

                string id = manager.CreateFile("O'Brien.txt", new byte[] { 1, 2, 3 }, null, 0, 0);

                Assert.Equal("doc-1", id);
                // The exact order is type definition, then the name query, then deletion of the
                // object found, then creation. With existingId set to old-7, the query returns
                // that id.
                Assert.Equal(new[] { "getTypeDefinition", "query", "deleteObject", "createDocument" }, server.Requests.Select(r => r.Item2).ToArray());
                // The name is escaped inside the query literal.
                Assert.Equal("select * from cmis:document where in_folder('folder-1') and cmis:name = 'O\\'Brien.txt'",
                    server.Requests[1].Item3.Element(Msg + "statement").Value);
                // By the order just asserted, Requests[2] is the deleteObject call, and it removes
                // all versions of old-7.
                XElement delete = server.Requests[2].Item3;
                Assert.Equal("old-7", delete.Element(Msg + "objectId").Value);
                Assert.Equal("true", delete.Element(Msg + "allVersions").Value);
            }
        }

        [Theory]
        [InlineData("ecm", CECMStatus.ECMStatus.PrivateWorkingCopy)]
        [InlineData("someone", CECMStatus.ECMStatus.CHECKEDOUT)]
        public void CheckedOutFileIsThePrivateWorkingCopyOnlyForTheConfiguredUser(string checkedOutBy, CECMStatus.ECMStatus expected)
        {
            // Only getProperties is answered, with cmis:versionSeriesCheckedOutBy set to the
            // theory's user. Every other operation gets a 404.
            using (var server = new FakeCmisServer((path, operation, request) => operation == "getProperties"
                ? "<getPropertiesResponse xmlns=\"" + FakeCmisServer.Msg + "\"><properties xmlns:c=\"" + FakeCmisServer.Core + "\"><c:propertyString propertyDefinitionId=\"cmis:versionSeriesCheckedOutBy\"><c:value>" + checkedOutBy + "</c:value></c:propertyString></properties></getPropertiesResponse>"
                : null))
            {
                var manager = new CECMManager(new CECMConfigurationBuilderCMIS(Parameters(server.Url)).build());

                // With "ecm", the user name passed in Parameters, the status is
                // PrivateWorkingCopy. Any other user gives CHECKEDOUT.
                Assert.Equal(expected, manager.GetFileStatus("doc-1"));
            }
        }

        [Fact]
        public void UnreachableRepositoryIsAConfigurationError()
        {
            // Binding port 0 lets the system pick a free port. Stopping the listener leaves
            // nothing listening on that port, so a connection to it is refused.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var manager = new CECMManager(new CECMConfigurationBuilderCMIS(Parameters("http://127.0.0.1:" + port + "/alfresco/cmis")).build());

            // The refused connection must surface as ECMConfigurationException rather than as a
            // socket error.
            Assert.Throws<ECMConfigurationException>(() => manager.GetFileContent("doc-1"));
        }

        // A document's content type comes from its extension (ECMMimetype's list, then the
        // ContentTypes setting); an extension the list does not know is sent as binary.
        [Fact]
        public void ADocumentsContentTypeComesFromItsExtension()
        {
            // The type name is written in full, with its namespace.
            var mimes = new PrireNor.ContentManager.CMimeTypesManager();

            Assert.Equal("application/vnd.openxmlformats-officedocument.wordprocessingml.document", mimes.getMimeType("contract.docx"));
            Assert.Equal("application/octet-stream", mimes.getMimeType("contract.xyz"));
        }
    }
}
