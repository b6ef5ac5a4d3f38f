/*
 * Runs the dimensions handler facade and the reports handler facade against Fake doubles, each
 * built by type name through WebServices.Create or FacadeSeams.Create. Every Fake answers a named
 * method through a handler that gets the call's arguments as an object array, so the handlers
 * record what the facade asked and the assertions compare those records. Tests in the
 * ServiceLocator collection share that xUnit collection, so xUnit never runs them in parallel with
 * one another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Analysis.ClientFacade.PublicServices;
using PrireNor.Analysis.ClientFacade.Reports;
using PrireNor.Analysis.ClientFacade.ReportsKeyFacade;
using PrireNor.Authentication;
using PrireNor.Web.Services.Rest.ReportsHandler;
using PrireNor.Defs;
using PrireNor.Web.Services.Rest.DimensionsHandler.Facade;
using DimensionModel = PrireNor.Analysis.ClientFacade.PublicServices.DimensionModel;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// The reports' part that runs without a workflow engine query: the analysis dimensions admin
    /// (the entity path tree starts at the process class and then walks a node's children; a
    /// refused dimension edit comes back as its error message) and the reports facade (dimension
    /// items by id or guid; a scheduled detail-list export runs as the user it names).
    /// </summary>
    [Collection("ServiceLocator")]
    public class FacadeDimensionsTests
    {
        /// <summary>
        /// The UserId getter answers 7, and the edit test expects 7 back as CreatorUser, so the
        /// facade passes this user's id as UpdateDimension's seventh argument.
        /// </summary>
        private readonly ICredential _user = new Fake<ICredential>().On("get_UserId", a => 7).Object;

        /// <summary>
        /// With idNode -1 the helper is asked for class 31 with a null parent. With idNode 5 the
        /// class becomes -1 and the parent is built from the action's own arguments: node 5, type
        /// Entity, display path Case/Customer, path Case.Customer.
        /// </summary>
        [Theory]
        [InlineData(-1, "class 31, root")]
        [InlineData(5, "class -1, node 5 Entity Case/Customer Case.Customer")]
        public void The_entity_path_tree_starts_at_the_process_class_and_then_walks_a_nodes_children(int idNode, string asked)
        {
            string question = null;
            var helper = new Fake<IDimensionMetadataHelper>().On("GetEntityPathChildNodes", a =>
            {
                var parent = (EntityPathNode)a[1];
                // The question reads as "class <id>, root" when no parent node is passed,
                // otherwise as the node's id, type, display path and path.
                question = "class " + a[0] + ", " + (parent == null ? "root" : "node " + parent.IdNode + " " + parent.NodeType + " " + parent.NodeDisplayPath + " " + parent.NodePath);
                // An empty child list is returned because only the question is under test.
                return new List<EntityPathNode>();
            });
            var facade = WebServices.Create<IDimensionsHandlerFacade>("PrireNor.Web.Services.Rest.DimensionsHandler.Facade.DimensionsHandlerFacade", helper.Object);

            facade.EntityPathChildNodesAction("Entity", idNode, "Case/Customer", "Case.Customer", 31);

            Assert.Equal(asked, question);
        }

        [Fact]
        public void A_dimension_edit_the_metadata_refuses_comes_back_as_its_error_message()
        {
            var helper = new Fake<IDimensionMetadataHelper>().On("UpdateDimension", a =>
            {
                // Only the name "dup" throws, so a single facade instance serves both the accepted
                // edit and the refused one.
                if ((string)a[1] == "dup") throw new InvalidOperationException("A dimension with that name exists");
                // Argument 0 is the dimension id, 1 is the name and 6 is the creator.
                return new DimensionModel { Id = (int)a[0], Name = (string)a[1], CreatorUser = (int)a[6] };
            });
            var facade = WebServices.Create<IDimensionsHandlerFacade>("PrireNor.Web.Services.Rest.DimensionsHandler.Facade.DimensionsHandlerFacade", helper.Object);

            var edited = facade.EditDimension(_user, 3, "region", "Region", "", 31, "Case.Region");
            var refused = facade.EditDimension(_user, 3, "dup", "Dup", "", 31, "Case.Region");

            Assert.Equal("3 region 7", edited.Id + " " + edited.Name + " " + edited.CreatorUser);
            // The exception does not escape: the facade returns a model whose ErrorMessage carries
            // the thrown message.
            Assert.Equal("A dimension with that name exists", refused.ErrorMessage);
        }

        /// <summary>
        /// The same dimension id 8 and guid g-1 go to one lookup or the other, chosen only by the
        /// Type field.
        /// </summary>
        [Theory]
        [InlineData("{\"Id\":8,\"Guid\":\"g-1\",\"Type\":\"User-Defined\"}", "GetItemsByDimensionId")]
        [InlineData("{\"Id\":8,\"Guid\":\"g-1\",\"Type\":\"system\"}", "GetItemsByDimensionGuid")]
        public void Dimension_items_are_read_by_id_for_user_defined_dimensions_and_by_guid_otherwise(string dimension, string asked)
        {
            string question = null;
            // One handler serves both lookups and records the filter's Id and Guid, so the second
            // assertion holds whichever method is chosen.
            Func<object[], object> answer = a => { question = ((DimensionFilter)a[0]).Id + " " + ((DimensionFilter)a[0]).Guid; return null; };
            var manager = new Fake<IDimensionManager>().On("GetItemsByDimensionId", answer).On("GetItemsByDimensionGuid", answer);
            var facade = FacadeSeams.Create<IReportsHandlerFacade>("PrireNor.Web.Services.Rest.ReportsHandler.ReportsHandlerFacade", manager.Object);

            facade.GetDimensionItems(_user, dimension);

            // Calls lists the faked method names in call order, so Single also proves that exactly
            // one lookup ran.
            Assert.Equal(asked, manager.Calls.Single());
            Assert.Equal("8 g-1", question);
        }

        /// <summary>
        /// The third argument, 42, is the user the export names; a credential with iUserId 5 wins
        /// over it.
        /// </summary>
        [Fact]
        public void A_detail_list_export_without_a_session_runs_as_the_user_it_names()
        {
            var asked = new List<int>();
            // The handler reads the credential's UserId and answers with a one-byte file.
            var reports = new Fake<IReportsService>().On("GetDetailListExcel", a => { asked.Add(((CCredential)a[1]).UserId); return new byte[] { 1 }; });
            var facade = FacadeSeams.Create<IReportsHandlerFacade>("PrireNor.Web.Services.Rest.ReportsHandler.ReportsHandlerFacade", reports.Object);

            facade.DetailListToExcel(null, "{}", 42);
            facade.DetailListToExcel(new CCredential { iUserId = 5 }, "{}", 42);

            // The null session ran as 42 and the session for user 5 ran as 5, in call order.
            Assert.Equal(new[] { 42, 5 }, asked);
        }
    }
}
