/*
 * Drives CatalogProxy against a local HTTP server whose handler answers each request according to
 * its path, then checks the method, path, body and headers the server recorded. Each test builds
 * its configuration with Config, whose object definitions declare a Workspace type and a Form type
 * indexed by its workspace. Config also turns reindexation off, so only the operation under test
 * reaches the server. Obj builds the object JSON used in changesets and answers. The tests cover
 * endpoint routing, error mapping, changeset URL flags and transactions, indexing against the
 * server's parent chain, merging of system metadata into queries, and stamping a workspace with
 * the definition hash on a root's first request.
 */
using System;
using System.Linq;
using Prirenor.Cloud.Catalog.Common.Deployment;
using Prirenor.Cloud.Catalog.Common.Exceptions.Proxy;
using Prirenor.Cloud.Catalog.Common.Hasher;
using Xunit;
using static Prirenor.Cloud.Catalog.Proxy.Tests.FakeCatalogServer;

namespace Prirenor.Cloud.Catalog.Proxy.Tests
{
    public class CatalogProxyTests
    {
        /// <summary>
        /// Form's index named workspace takes its source from the Workspace type, which the
        /// indexing test depends on; the first-request test hashes this exact text and expects it
        /// verbatim as a request body, so editing it changes that test's expectations.
        /// </summary>
        private const string Definitions =
            "[{\"type\":\"Workspace\",\"id\":1},{\"type\":\"Form\",\"id\":2,\"indexes\":[{\"name\":\"workspace\",\"source\":\"Workspace\"}]}]";

        /// <summary>
        /// Builds a fresh configuration for each call, pointing at the given server; the bearer
        /// token is expected on every recorded request, and DisableReIndexation set to true keeps
        /// workspace validation requests out of the recorded lists unless a test turns it back off.
        /// </summary>
        private static CatalogProxyConfiguration Config(FakeCatalogServer server) => new CatalogProxyConfiguration
        {
            BaseUrl = server.BaseUrl,
            ServerTimeout = 15000,
            AuthorizationToken = "Bearer tok",
            ObjectDefinition = Definitions,
            ObjectDefinitionDataVersion = new DateTime(2020, 1, 1),
            DisableReIndexation = true
        };

        /// <summary>
        /// Writes a minimal catalog object and adds parentId only when a parent is given, e.g.
        /// Obj(id, "Form", "Invoice") yields id, type and name with no parentId key.
        /// </summary>
        private static string Obj(Guid id, string type, string name, Guid? parent = null) =>
            "{\"id\":\"" + id + "\",\"type\":\"" + type + "\",\"name\":\"" + name + "\"" + (parent.HasValue ? ",\"parentId\":\"" + parent + "\"" : "") + "}";

        // The tenant gateway carries changesets, queries, synchronisation, shardlets, deployment and content resolution to the catalog server.
        [Fact]
        public void ProxyCarriesEachOperationToItsServerEndpoint()
        {
            Guid root = Guid.NewGuid(), tx = Guid.NewGuid(), form = Guid.NewGuid();
            // Queries get one Form named Invoice and deployment export checks get Finish; every
            // other endpoint gets the generic OK body that ExecuteChangeset's result is compared
            // against.
            using (var server = new FakeCatalogServer(r =>
                r.PathAndQuery.StartsWith("/api/v2/query/") ? Ok("{\"objects\":[" + Obj(form, "Form", "Invoice") + "]}")
                : r.PathAndQuery.StartsWith("/api/checkDeploymentExport/") ? Ok("{\"result\":\"Finish\"}")
                : Ok("{\"responseType\":\"OK\"}")))
            {
                var proxy = new CatalogProxy(Config(server));
                var changes = "{\"changeSet\":[" + Obj(form, "Form", "Invoice") + "]}";

                // ExecuteChangeset returns the server's body unchanged; because tx is a valid
                // GUID, it is forwarded as the transaction, unlike the invalid id in the changeset
                // URL test.
                Assert.Equal("{\"responseType\":\"OK\"}", proxy.ExecuteChangeset(root, 7, changes, tx.ToString()));
                // QueryAsObject parses the objects array of the answer, so Name comes from each
                // object's JSON name field.
                var found = proxy.QueryAsObject(root, "{\"select\":[{\"type\":\"Form\"}]}");
                // The third argument appears as splitSync=True in the query string, as the
                // expected list below checks.
                proxy.SynchronizeTree(root, 3, true);
                proxy.RegisterShardlet("{\"shard\":1}");
                // The Finish text from the handler is parsed into DeploymentStatus.Finish.
                var exportStatus = proxy.CheckDeploymentExport(root);
                proxy.ExecuteDeploymentImport(root, "ana");
                proxy.ResolveContent(root, "[\"" + form + "\"]");

                Assert.Equal("Invoice", found.Single().Name);
                Assert.Equal(DeploymentStatus.Finish, exportStatus);
                // Requests are recorded in the order sent, so comparing the whole list proves each
                // call made exactly one request and that nothing else, such as workspace
                // validation, went out.
                var requests = server.All();
                Assert.Equal(new[]
                {
                    "POST /api/executechangeset/" + root + "/7",
                    "POST /api/v2/query/" + root,
                    "GET /api/synctree/" + root + "/3?splitSync=True",
                    "POST /api/registerShardLet",
                    "GET /api/checkDeploymentExport/" + root,
                    "GET /api/executeDeploymentImport/" + root + "/ana",
                    "POST /api/resolvecontent/" + root,
                }, requests.Select(r => r.Method + " " + r.PathAndQuery));
                // Tag processing is left off in Config, so the changeset body goes out exactly as
                // given.
                Assert.Equal(changes, requests[0].Body);
                Assert.Equal(tx.ToString(), requests[0].TransactionGuid);
                Assert.Contains("select", requests[1].Body);
                // Every request, GET ones included, carries the configured Authorization value
                // unchanged.
                Assert.All(requests, r => Assert.Equal("Bearer tok", r.Authorization));
            }
        }

        // The gateway asks the catalog server for the objects that reference the given ones,
        // and for those they reference, with the id list as the body.
        [Fact]
        public void ReferencesComeFromTheServer()
        {
            Guid root = Guid.NewGuid(), form = Guid.NewGuid(), rule = Guid.NewGuid();
            // The handler tells the two endpoints apart by the word source in the path: the source
            // endpoint returns the rule and the target endpoint the form, so swapped routing fails
            // both Single().Id checks.
            using (var server = new FakeCatalogServer(r => Ok("{\"objects\":[" + Obj(r.PathAndQuery.Contains("source") ? rule : form, "Form", "Invoice") + "]}")))
            {
                var proxy = new CatalogProxy(Config(server));

                var sources = proxy.GetSourceObjectReferences(new[] { form }, root);
                var targets = proxy.GetTargetObjectReferences(new[] { rule }, root);

                Assert.Equal(rule, sources.Single().Id);
                Assert.Equal(form, targets.Single().Id);
                var requests = server.All();
                // Both calls use PUT with a trailing slash after the root; the ids travel in the
                // body, not the path.
                Assert.Equal(new[] { "PUT /api/sourceObjectReferences/" + root + "/", "PUT /api/targetObjectReferences/" + root + "/" },
                    requests.Select(r => r.Method + " " + r.PathAndQuery));
                Assert.Contains(form.ToString(), requests[0].Body);
            }
        }

        /// <summary>
        /// restClientPath picks SynchronizeTree when true and RegisterShardlet when false, and the
        /// cases show both map failures the same way: 401 and 403 become unauthorized, 500 with a
        /// message body becomes CatalogServerException, and other statuses such as 404 and 400
        /// become CatalogProxyHttpException.
        /// </summary>
        [Theory]
        [InlineData(false, 401, "", null, typeof(CatalogServerUnauthorizedException))]
        [InlineData(false, 403, "", null, typeof(CatalogServerUnauthorizedException))]
        [InlineData(false, 500, "{\"message\":\"boom\",\"detail\":\"d\"}", null, typeof(CatalogServerException))]
        [InlineData(false, 500, "{\"message\":\"boom\",\"detail\":\"d\"}", "E42", typeof(CatalogServerException))]
        [InlineData(false, 404, "", null, typeof(CatalogProxyHttpException))]
        [InlineData(true, 401, "", null, typeof(CatalogServerUnauthorizedException))]
        [InlineData(true, 500, "{\"message\":\"boom\",\"detail\":\"d\"}", "E42", typeof(CatalogServerException))]
        [InlineData(true, 400, "", null, typeof(CatalogProxyHttpException))]
        public void ServerFailuresBecomeProxyExceptions(bool restClientPath, int status, string body, string codeError, Type expected)
        {
            // Every request gets the case's status, body and error code, so whichever call is made
            // fails on its first request.
            using (var server = new FakeCatalogServer(r => Tuple.Create(status, body, codeError)))
            {
                var proxy = new CatalogProxy(Config(server));

                var ex = Assert.Throws(expected, () =>
                {
                    if (restClientPath) proxy.SynchronizeTree(Guid.NewGuid(), 1);
                    else proxy.RegisterShardlet("{}");
                });

                // For a 500, Message and Detail come from the JSON body and Code from the error
                // code the server sent, which stays null when none was sent.
                if (ex is CatalogServerException serverError)
                {
                    Assert.Equal("boom", serverError.Message);
                    Assert.Equal("d", serverError.Detail);
                    Assert.Equal(codeError, serverError.Code);
                }
            }
        }

        /// <summary>
        /// processReferences appends /True to the path and cascade delete adds
        /// enableCascadeDelete=1 as a query; with both off, the URL ends at the version, here 4.
        /// </summary>
        [Theory]
        [InlineData(false, false, "/api/executechangeset/{0}/4")]
        [InlineData(true, false, "/api/executechangeset/{0}/4/True")]
        [InlineData(false, true, "/api/executechangeset/{0}/4?enableCascadeDelete=1")]
        public void ChangesetUrlCarriesReferenceAndCascadeFlagsAndAFreshTransaction(bool processReferences, bool cascade, string expected)
        {
            var root = Guid.NewGuid();
            using (var server = new FakeCatalogServer(r => Ok("OK")))
            {
                var config = Config(server);
                config.ProcessReferences = processReferences;
                config.EnableCascadeDelete = cascade;

                // not-a-guid does not parse as a GUID, so the proxy sends a newly generated
                // non-empty transaction id instead.
                new CatalogProxy(config).ExecuteChangeset(root, 4, "{\"changeSet\":[]}", "not-a-guid");

                var request = server.All().Single();
                Assert.Equal(string.Format(expected, root), request.PathAndQuery);
                Assert.True(Guid.TryParse(request.TransactionGuid, out var tx) && tx != Guid.Empty);
            }
        }

        // The modeler gateway's changeset form sends the transaction its caller gives, so the
        // server binds the changeset to that transaction's locks.
        [Fact]
        public void ModelerChangesetCarriesTheCallersTransaction()
        {
            Guid root = Guid.NewGuid(), tx = Guid.NewGuid();
            using (var server = new FakeCatalogServer(r => Ok("OK")))
            {
#pragma warning disable 618
                // This overload takes a boolean before the transaction and is marked obsolete,
                // hence the suppressed warning 618.
                new CatalogProxy(Config(server)).ExecuteChangeset(root, 4, "{\"changeSet\":[]}", true, tx.ToString());
#pragma warning restore 618

                // The caller's GUID is sent unchanged as the request's transaction.
                Assert.Equal(tx.ToString(), server.All().Single().TransactionGuid);
            }
        }

        // The parents of an object asked for one type name are asked of the server for that type.
        [Fact]
        public void ParentsAsObjectsAreAskedForTheGivenType()
        {
            Guid root = Guid.NewGuid(), form = Guid.NewGuid();
            using (var server = new FakeCatalogServer(r => Ok("{\"result\":[]}")))
            {
                new CatalogProxy(Config(server)).GetParentsListAsObjects(root, form, "Workspace");

                // The object id comes before the root in the path, and the type name ends it.
                Assert.Equal("/api/parentsList/" + form + "/" + root + "/Workspace", server.All().Single().PathAndQuery);
            }
        }

        // With processing on, a changeset is tagged and indexed before it is sent; an index's source comes
        // from the object's ancestors on the server, whose top must be a root object.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ChangesetIsIndexedAgainstTheServerHierarchy(bool topHasParent)
        {
            Guid root = Guid.NewGuid(), workspace = Guid.NewGuid(), form = Guid.NewGuid();
            // The parent list holds only the form's workspace; when topHasParent is true, that top
            // entry still carries a parentId, so the chain does not end at a root object.
            using (var server = new FakeCatalogServer(r => r.PathAndQuery.StartsWith("/api/parentsListv2/")
                ? Ok("{\"ParentsList\":[" + Obj(workspace, "Workspace", "W", topHasParent ? Guid.NewGuid() : (Guid?)null) + "]}")
                : Ok("OK")))
            {
                var config = Config(server);
                config.ProcessTagsForExecuteChangeset = true;
                var proxy = new CatalogProxy(config);
                // The form's parentId is the workspace, so its workspace index has to be computed
                // from the server's parent list.
                var changes = "{\"changeSet\":[" + Obj(form, "Form", "Invoice", workspace) + "]}";

                if (topHasParent)
                {
                    Assert.Throws<Prirenor.Cloud.Catalog.Common.Exceptions.Client.CatalogCannotCalculateIndexException>(() => proxy.ExecuteChangeset(root, 1, changes));
                    // The index failure is thrown before sending, so no changeset request is
                    // recorded.
                    Assert.DoesNotContain(server.All(), r => r.PathAndQuery.StartsWith("/api/executechangeset/"));
                    return;
                }

                proxy.ExecuteChangeset(root, 1, changes);

                var requests = server.All();
                // The parent lookup for the workspace under the root goes out first, and the
                // changeset follows as the second request.
                Assert.Equal("/api/parentsListv2/" + workspace + "/" + root, requests[0].PathAndQuery);
                // The index source in the sent body is the workspace id; Replace lets the check
                // pass whether the property is serialised as source or Source.
                Assert.Contains("\"Source\":\"" + workspace + "\"", requests[1].Body.Replace("\"source\"", "\"Source\""));
            }
        }

        [Fact]
        public void EmptyChangesetIsRejectedBeforeReachingTheServer()
        {
            using (var server = new FakeCatalogServer(r => Ok("OK")))
            {
                var config = Config(server);
                config.ProcessTagsForExecuteChangeset = true;

                // With tag processing on, an empty changeSet array throws before any request, so
                // the server records nothing.
                Assert.Throws<Prirenor.Cloud.Catalog.Common.Exceptions.Proxy.CatalogNoObjectsFoundInChangesetException>(
                    () => new CatalogProxy(config).ExecuteChangeset(Guid.NewGuid(), 1, "{\"changeSet\":[]}"));
                Assert.Empty(server.All());
            }
        }

        // System metadata objects are merged into query results locally, unless the CQL uses pagination,
        // orderBy or children: then they go to the server with the query and its answer is returned as is.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SystemMetadataIsMergedLocallyOrSentWithCustomFunctions(bool orderBy)
        {
            // systemForm exists only in the configured system metadata and serverForm only in the
            // server's answer.
            Guid root = Guid.NewGuid(), serverForm = Guid.NewGuid(), systemForm = Guid.NewGuid();
            var serverAnswer = "{\"objects\":[" + Obj(serverForm, "Form", "Invoice") + "]}";
            using (var server = new FakeCatalogServer(r => Ok(serverAnswer)))
            {
                var config = Config(server);
                // The system Workspace named SystemWs must never appear in results, since the
                // query selects only Form.
                config.SystemMetadata = "{\"changeSet\":[" + Obj(systemForm, "Form", "SystemForm") + "," + Obj(Guid.NewGuid(), "Workspace", "SystemWs") + "]}";
                var cql = orderBy ? "{\"select\":[{\"type\":\"Form\",\"orderBy\":\"name\"}]}" : "{\"select\":[{\"type\":\"Form\"}]}";

                var result = new CatalogProxy(config).QueryAsJson(root, cql);

                // Both cases make exactly one request; its body shows whether the system objects
                // travelled with the query.
                var sent = server.All().Single().Body;
                if (orderBy)
                {
                    // With orderBy, the answer is returned exactly as the server sent it, and the
                    // system form goes out in the request body.
                    Assert.Equal(serverAnswer, result);
                    Assert.Contains(systemForm.ToString(), sent);
                }
                else
                {
                    // Without orderBy, the server's form and the system form are merged locally,
                    // the Workspace is left out by the select's type, and no system metadata is
                    // sent.
                    Assert.Contains(serverForm.ToString(), result);
                    Assert.Contains(systemForm.ToString(), result);
                    Assert.DoesNotContain("SystemWs", result);
                    Assert.DoesNotContain(systemForm.ToString(), sent);
                }
            }
        }

        // A JSON query with content switches the system objects' text on copies: a later string query still gets the text.
        [Fact]
        public void SystemMetadataKeepsItsContentTextAfterAJsonQuery()
        {
            using (var server = new FakeCatalogServer(r => Ok("{\"objects\":[]}")))
            {
                var config = Config(server);
                // TrimEnd removes the closing brace so that contentAsString, holding a small JSON
                // text, can be appended as an extra property.
                config.SystemMetadata = "{\"changeSet\":[" + Obj(Guid.NewGuid(), "Form", "SystemForm").TrimEnd('}') + ",\"contentAsString\":\"{\\\"a\\\":1}\"}]}";
                var proxy = new CatalogProxy(config);
                // data set to * asks for the objects' content, which switches the system objects'
                // text.
                var cql = "{\"select\":[{\"type\":\"Form\",\"data\":\"*\"}]}";

                proxy.QueryAsJson(Guid.NewGuid(), cql);

                // The earlier JSON query must leave the stored system objects as they were, so
                // this string query still finds contentAsString.
                Assert.Contains("contentAsString", proxy.QueryAsString(Guid.NewGuid(), cql));
            }
        }

        // The first request for a root validates its workspace: one never stamped gets the current
        // definition's hash, the definition is stored under it, then the request itself goes out.
        [Fact]
        public void FirstRequestForARootStampsTheWorkspaceWithTheDefinitionHash()
        {
            Guid root = Guid.NewGuid(), workspace = Guid.NewGuid();
            // Only objectsbytypes returns a workspace, and that workspace has no hash; every other
            // endpoint answers OK.
            using (var server = new FakeCatalogServer(r => r.PathAndQuery.StartsWith("/api/objectsbytypes/")
                ? Ok("{\"result\":[" + Obj(workspace, "Workspace", "W") + "]}")
                : Ok("{\"result\":\"OK\"}")))
            {
                var config = Config(server);
                // Turning reindexation on makes the proxy validate the root's workspace before its
                // first request.
                config.DisableReIndexation = false;
                // The expected hash is computed with the same Hasher from the exact definition
                // text in the configuration.
                var hash = Hasher.GetHash(Definitions);

                new CatalogProxy(config).SynchronizeObjects(root, "[]");

                var requests = server.All();
                // The root's workspaces are read, the definition is stored under its hash with the
                // data version in round-trip format, the workspace is updated by a changeset at
                // version int.MaxValue, and only then does the sync itself go out; paths are
                // unescaped before comparison because the hash and version may be escaped in the
                // URL.
                Assert.Equal(new[]
                {
                    "POST /api/objectsbytypes/" + root,
                    "POST /api/objectdefinition/" + hash + "?dataVersion=" + config.ObjectDefinitionDataVersion.ToString("o"),
                    "POST /api/executechangeset/" + root + "/" + int.MaxValue,
                    "POST /api/synccontent/" + root,
                }, requests.Select(r => r.Method + " " + Uri.UnescapeDataString(r.PathAndQuery)));
                Assert.Contains("[\"Workspace\"]", requests[0].Body);
                Assert.Equal(Definitions, requests[1].Body);
                // The hash is matched with escaped quotes, so the workspace's content travels in
                // the changeset as an embedded JSON string.
                Assert.Contains("\\\"hash\\\":\\\"" + hash + "\\\"", requests[2].Body);
                Assert.Contains("Upgrader", requests[2].Body);
            }
        }
    }
}
