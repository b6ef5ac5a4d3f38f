/*
 * Feeds form JSON through MetadataService.GetForm and checks the control tree it builds, then
 * renders that tree through the jQuery engine to check the JSON sent back. Setup creates a
 * temporary working folder for the settings. It then configures the metadata services module
 * twice: once to obtain the real store factory and once for the injector installed as the service
 * locator. That factory is wrapped so the Catalog store is a fake that loads nothing, while every
 * other store type comes from the real one. The control definitions cache is reset at setup and at
 * disposal so definitions loaded in one test never reach another, and Dispose deletes the working
 * folder.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using Newtonsoft.Json.Linq;
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context;
using PrireNor.Render.JQuery.Model.Response;
using PrireNor.Render.JQuery.View;
using PrireNor.Authentication.Service;
using PrireNor.Defs.Metadata;
using PrireNor.Render.JQuery.Metadata;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.RuntimeGenerator;
using PrireNor.Web.Interfaces.Render;
using Prirenor.Catalog.XPath;
using Prirenor.DependencyInjector;
using Prirenor.Injection.MapFactory;
using Prirenor.Injection.ServiceLocator;
using Prirenor.MD.Persistence;
using Prirenor.MD.Services;
using Prirenor.Metadata.Forms;
using RenderType = Prirenor.BusinessEntities.Forms.RenderType;
using Xunit;

namespace PrireNor.Render.JQuery.Tests
{
    /// <summary>
    /// Rendering forms: MetadataService turns a stored form's JSON into the control tree the renderer fills; the
    /// control definitions come from the rendering facade of 001's module (its built-in render catalogue,
    /// MetadataRender), whose user-field widgets live in the database (none here: it answers no widget).
    /// </summary>
    [Collection("ServiceLocator")]
    public class MetadataServiceTests : IDisposable
    {
        /// <summary>
        /// Fixed ids so the JSON built by FormWith and the ids asserted on results line up.
        /// </summary>
        private static readonly Guid FormId = new Guid("0f9d3c2e-1b5a-4f0e-9a77-3c1d2e4b5a60");
        private static readonly Guid TextId = new Guid("5a1c7e0d-2b3f-4c8a-9d6e-7f1a2b3c4d5e");
        /// <summary>
        /// _stores serves only to resolve the real store factory; _injector is the container the
        /// tests install.
        /// </summary>
        private readonly SimpleInjectorImplementation _stores = new SimpleInjectorImplementation();
        private readonly SimpleInjectorImplementation _injector = new SimpleInjectorImplementation();

        /// <summary>
        /// A unique folder per test instance, so separate runs never share settings files.
        /// </summary>
        private readonly string _workingPath = Path.Combine(Path.GetTempPath(), "PrireNor.Render.JQuery.Tests." + Guid.NewGuid().ToString("N"));

        public MetadataServiceTests()
        {
            // The metadata tracer keeps its settings under the working folder.
            Directory.CreateDirectory(_workingPath);
            // Settings are read from the app config, with WorkingPath pointed at the folder
            // created just above.
            Vision.Settings.CSettingsFactory.DefaultSettingsType = Vision.Settings.EAppSettingsSource.AppConfigFile;
            Vision.Settings.CSettingsFactory.Initialize(new Hashtable { { "WorkingPath", _workingPath } });
            Configure(_stores);
            IMetadataStoreFactory stores = _stores.Resolve<IMetadataStoreFactory>();
            // The catalog store is the database's: it holds no user-field widget.
            IMetadataStore database = new Fake<IMetadataStore>().On("Load", args => null).Object;
            Configure(_injector);
            // Only the Catalog store type is answered by the fake; any other type is forwarded to
            // the real factory resolved from _stores.
            _injector.RegisterInstance<IMetadataStoreFactory>(new Fake<IMetadataStoreFactory>().On("GetInstance",
                args => (MetadataStoreType)args[0] == MetadataStoreType.Catalog ? database : stores.GetInstance((MetadataStoreType)args[0])).Object);
            // The page cache of the answer keeps a page for the portal's session time.
            _injector.RegisterInstance<IAuthenticationService>(new Fake<IAuthenticationService>().On("GetSessionTimeOut", args => 20).Object);
            ServiceLocatorInstance.Instance.Injector = _injector;
            ControlDefinitionsCache.Reset();
        }

        private static void Configure(SimpleInjectorImplementation injector)
        {
            // Both injectors get the same module, built with the same configuration and with
            // GlobalXPathParser bound for XPath parsing.
            new MetadataServicesModule(new Vision.DA.CConfiguration("MSSqlClient", "Data Source=localhost,1"), Bind.To<GlobalXPathParser>()).Configure(injector);
        }

        public void Dispose()
        {
            ServiceLocatorInstance.Instance.Injector = null;
            ControlDefinitionsCache.Reset();
            _injector.Dispose();
            _stores.Dispose();
            Directory.Delete(_workingPath, true);
        }

        private static MetadataService ServiceFor(string json)
        {
            // Every GetForm call answers the same stored form, carrying the given JSON under
            // FormId.
            var strategy = new Fake<IMetadataStrategy>().On("GetForm", args => new Form { Id = FormId, Json = json });
            return new MetadataService(strategy.Object);
        }

        private static string FormWith(string type, string elements)
        {
            // For example, FormWith("form", "") gives an object with type form, guid FormId, empty
            // properties and an empty elements array.
            return "{\"type\":\"" + type + "\",\"guid\":\"" + FormId + "\",\"properties\":{},\"elements\":[" + elements + "]}";
        }

        private static string Control(string type, string guid, string properties, string elements = null)
        {
            // properties is raw JSON text placed inside braces; elements is written only when
            // given, so leaf controls have no elements key.
            return "{\"type\":\"" + type + "\",\"guid\":\"" + guid + "\",\"properties\":{" + properties + "}" +
                   (elements == null ? "" : ",\"elements\":[" + elements + "]") + "}";
        }

        [Fact]
        public void AFormOfCommonControlsBecomesTheirControlTreeAndTheFormsJson()
        {
            string json = FormWith("form",
                Control("text", "a0000000-0000-0000-0000-000000000001", "\"displayName\":\"Name\",\"xpath\":{\"baxpath\":{\"xpath\":\"Request.Name\"}}") + "," +
                Control("combo", "a0000000-0000-0000-0000-000000000002", "\"xpath\":\"Request.Country\"") + "," +
                Control("group", "a0000000-0000-0000-0000-000000000003", "\"displayName\":\"Details\"",
                    Control("number", "a0000000-0000-0000-0000-000000000004", "\"xpath\":\"Request.Amount\"")) + "," +
                Control("grid", "a0000000-0000-0000-0000-000000000005", "\"xpath\":\"Request.Lines\"",
                    Control("columntext", "a0000000-0000-0000-0000-000000000006", "\"xpath\":\"Product\"")) + "," +
                Control("search", "a0000000-0000-0000-0000-000000000007", "\"xpath\":\"Request.Customer\""));

            ContainerControl form = ServiceFor(json).GetForm<FormDefinition>();

            var controls = form.ChildControls.Cast<RenderControl>().ToList();
            // Children keep their JSON order; group and grid become GROUPBOX and GRID.
            Assert.Equal(new[] { RenderType.Text, RenderType.Combo, RenderType.GROUPBOX, RenderType.GRID, RenderType.Search }, controls.Select(c => c.RenderType).ToArray());
            // type and value appear besides the displayName and xpath written in the JSON.
            Assert.Equal(new[] { "type", "displayName", "xpath", "value" }, controls[0].Properties.Select(p => p.Name).ToArray());
            // The nested baxpath object collapses to its inner xpath text.
            Assert.Equal("Request.Name", controls[0].GetControlProperty("xpath").Definition);
            // For the combo, value holds the xpath object as JSON text.
            Assert.Equal("{\"xpath\":\"Request.Country\"}", controls[1].GetControlProperty("value").Definition);
            var number = (RenderControl)Assert.Single(((ContainerControl)controls[2]).ChildControls);
            // The group's number child is mapped to Numeric.
            Assert.Equal(RenderType.Numeric, number.RenderType);
            var column = (RenderControl)Assert.Single(((ContainerControl)controls[3]).ChildControls);
            // The grid column keeps its type name, columntext, as its type property.
            Assert.Equal("columntext", column.GetControlProperty("type").Definition);

            // The answer to the browser: the jQuery view of the tree (the LOAD's processors fill the values in from the case).
            JObject answer = JObject.Parse(JsonOf(form));
            var elements = (JArray)answer["form"]["elements"];
            // Leaf controls render as render entries and the group and grid as container entries,
            // in the tree's order.
            Assert.Equal(new[] { "render", "render", "container", "container", "render" }, elements.Select(e => ((JProperty)e.First).Name).ToArray());
            // The rendered properties put id before those of the control tree.
            Assert.Equal(new[] { "id", "type", "displayName", "xpath", "value" }, Names(elements[0]["render"]["properties"]));
            Assert.Equal("a0000000-0000-0000-0000-000000000004", (string)elements[2]["container"]["elements"][0]["render"]["properties"]["id"]);
            // The grid container carries only id, type and xpath.
            Assert.Equal(new[] { "id", "type", "xpath" }, Names(elements[3]["container"]["properties"]));
            Assert.Equal("a0000000-0000-0000-0000-000000000006", (string)elements[3]["container"]["elements"][0]["render"]["properties"]["id"]);
        }

        private static string[] Names(JToken properties)
        {
            return ((JObject)properties).Properties().Select(p => p.Name).ToArray();
        }

        private static string JsonOf(ContainerControl form)
        {
            var response = new StringWriter();
            // h_action=LOADFORM in the query matches the Actions.LOADFORM set on the model below.
            var http = new HttpContext(new HttpRequest("", "http://localhost/Handlers/Render", "h_action=LOADFORM"), new HttpResponse(response));
            SessionStateUtility.AddHttpSessionStateToContext(http, new HttpSessionStateContainer("s1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            var context = new PrireNorRenderContext(http, null)
            {
                Model = new GeneralModel(ContextType.PROCESS, Actions.LOADFORM)
                {
                    RequestInfo = new RequestInfo(null) { Action = Actions.LOADFORM, RequestContext = new RequestContext(new Dictionary<string, object>(), null) },
                    ResponseInfo = new ResponseInfo { Container = form }
                }
            };
            // Render writes to the HttpResponse, whose text collects in response.
            new RefeshRenderEngine(RenderEngineType.JQUERY).Render(context);
            return response.ToString();
        }

        [Fact]
        public void AnElementWithoutAControlDefinitionIsDrawnAsAnErrorLabel()
        {
            ContainerControl control = ServiceFor(FormWith("form", "{\"type\":\"mystery\",\"guid\":\"" + TextId + "\",\"properties\":{}}"))
                .GetForm<FormDefinition>();

            var label = (RenderControl)Assert.Single(control.ChildControls);
            // GuidRender is lowered before the comparison because Guid.ToString gives lowercase.
            Assert.Equal(TextId.ToString(), label.GuidRender.ToLower());
            Assert.Equal(RenderType.Label, label.RenderType);
            // An unknown type does not throw; it becomes a Label whose displayName carries an
            // error text naming the type.
            Assert.StartsWith(" ***ERROR***:The control definition was not found for the control of type 'mystery",
                label.XmlDefinition.Properties.Single(p => p.Name == "displayName").MetaValue);
        }

        [Fact]
        public void AJsonThatIsNoFormIsRejected()
        {
            var error = Assert.Throws<Exception>(() => ServiceFor(FormWith("grid", "")).GetForm<FormDefinition>());

            // Any top-level type other than form or searchform throws a plain Exception.
            Assert.Equal("Generating the runtime form type is not a form or searchform", error.Message);
        }

        [Fact]
        public void NoStoredFormGivesNoControl()
        {
            var strategy = new Fake<IMetadataStrategy>().On("GetForm", args => null);

            // A null stored form gives a null control, not an exception.
            Assert.Null(new MetadataService(strategy.Object).GetForm<FormDefinition>());
        }
    }
}
