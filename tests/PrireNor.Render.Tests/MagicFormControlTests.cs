/*
 * Shared fixture for the legacy form tests, plus a check of how a text control is drawn. The
 * constructor registers fakes in a fresh injector and installs it as the process-wide service
 * locator's injector; Dispose removes it and disposes it. The Collection attribute keeps these
 * tests from running in parallel with others of the same collection, which also use that shared
 * locator. PageSite stands in for the page: RespWrite and the faked Response.Write both append to
 * one StringBuilder, which the tests read back as the rendered HTML.
 */
using System;
using System.Globalization;
using System.Text;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.Organization;
using PrireNor.Organization.UserDelegate;
using PrireNor.PAL;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using PrireNor.Render;
using Xunit;

namespace PrireNor.Render.Tests
{
    /// <summary>
    /// Legacy forms rendering: a form's text control drawn by CMagicForm
    /// into the page the site hands it (ISite.RespWrite), as far as the DB seam (no item, user or entity needed).
    /// </summary>
    [Collection("ServiceLocator")]
    public partial class MagicFormControlTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own injector and
        /// registrations.
        /// </summary>
        private readonly SimpleInjectorImplementation _injector = new SimpleInjectorImplementation();

        public MagicFormControlTests()
        {
            // The form takes the scope and delegation services and its button texts when it is made; drawing a
            // control uses none of them.
            _injector.RegisterInstance<IResourceCatalog>(new Fake<IResourceCatalog>().On("GetResource", args => (string)args[0]).Object);
            // These two fakes have no handlers set, because drawing a control never calls them.
            _injector.RegisterInstance<IScopeManager>(new Fake<IScopeManager>().Object);
            _injector.RegisterInstance<IUserDelegationManager>(new Fake<IUserDelegationManager>().Object);
            // This must be set before any form is constructed, since the form resolves its
            // services from the locator when it is made.
            ServiceLocatorInstance.Instance.Injector = _injector;
        }

        public void Dispose()
        {
            // The locator is cleared before the container is disposed, so no later test resolves
            // services from a disposed injector.
            ServiceLocatorInstance.Instance.Injector = null;
            _injector.Dispose();
        }

        /// <summary>
        /// The two rows sit on either side of the input/textarea switch. At length 20 the control
        /// is an input with maxlength and size 20. At length 60 it is a 50×3 textarea with the
        /// value as its content, encoded from O'Brien &lt;b&gt; to O&amp;#39;Brien
        /// &amp;lt;b&amp;gt;.
        /// </summary>
        [Theory]
        [InlineData(20, "<input name=\"UD_T_sName\"", "maxlength=20 Size=20")]
        [InlineData(60, "<textarea cols=50 rows=3 name=\"UD_T_sName\"", ">O&#39;Brien &lt;b&gt;</textarea>")]
        public void TextControlIsAnInputUnderSixtyCharsElseATextAreaWithTheValueEncoded(int length, string control, string detail)
        {
            var site = new PageSite();
            var form = new CMagicForm(site);

            // The arguments are label, field name, value, length, help text and prefix; the
            // asserted control name UD_T_sName joins the prefix, T_ and the field name.
            form.dText("Name", "sName", "O'Brien <b>", length, "The name", "UD_");

            string html = site.Page.ToString();
            // Each control opens its own table row, with the bold label in a cell 40% wide.
            Assert.StartsWith("<tr><td width=\"40%\"><b>Name:</b></td>", html);
            Assert.Contains(control, html);
            Assert.Contains(detail, html);
            Assert.Contains("title=\"The name\"", html);
            // The raw <b> followed by a quote must not appear, which shows the value was not
            // written unencoded inside an attribute.
            Assert.DoesNotContain("<b>\"", html);
        }

        /// <summary>The page as the render code sees it: only the response text is kept.</summary>
        private sealed class PageSite : ISite
        {
            /// <summary>
            /// All response text of one test accumulates here, in call order.
            /// </summary>
            public readonly StringBuilder Page = new StringBuilder();

            public void RespWrite(string s) { Page.Append(s); }
            /// <summary>
            /// Request and Server are null, so any render path that dereferences them would throw
            /// NullReferenceException.
            /// </summary>
            public IHttpRequest Request { get { return null; } }
            /// <summary>
            /// A new fake is built on each get, but every one appends its first argument to the
            /// same Page, so Response writes interleave with RespWrite.
            /// </summary>
            public IHttpResponse Response { get { return new Fake<IHttpResponse>().On("Write", a => { Page.Append(a[0]); return null; }).Object; } }
            public IHttpServerUtility Server { get { return null; } }
            /// <summary>
            /// The invariant culture keeps number and date text the same on every machine.
            /// </summary>
            public CultureInfo CurrentUICulture { get { return CultureInfo.InvariantCulture; } }
            public CultureInfo CurrencyCulture { get { return CultureInfo.InvariantCulture; } }
            public string BAURLEncoded { get { return string.Empty; } }
            public string ButtonsAlignment { get { return string.Empty; } }
            public string URL { get { return string.Empty; } }
            public string sPathUpLoad { get { return string.Empty; } }
            public IBLEntity oBLEntity { get { return null; } }
            public IBLWorkPortal oBLWorkPortal { get { return null; } }
            public IBLAuthorization oBLAuthorization { get { return null; } }
            public IBLGlobalization oBLGlobalization { get { return null; } }
            public IBLContentManager oBLContentManager { get { return null; } }
            public IBasicUserManager oBasicUserManager { get { return null; } }
            public string URLEncoded { get { return string.Empty; } }
            public object GetUserObject() { return null; }
            public object GetItemObject() { return null; }
            public object GetMagicFormInstance() { return null; }
            /// <summary>
            /// URL helpers return their input unchanged, so expected URLs can be written exactly as
            /// passed in.
            /// </summary>
            public string GetBAURL(string sURL) { return sURL; }
            public string BuildBAURLEncoded(string sURL) { return sURL; }
            public bool EnableViewState { get; set; }
            public string ShortDate(object oDate, bool bHour) { return Convert.ToString(oDate); }
            public string LongDate(object oDate, bool bHour) { return Convert.ToString(oDate); }
            public void Ballon(string sBallonTitle, string sBallonText) { }
            public void Ballon(string sHelpTitle, string sHelpText, string sImage, int iHelpType) { }
            public void FieldRenderCase(object sender, CFieldRenderHookArgs e) { }
            public string ReadAppSettings(string sKey) { return null; }
            /// <summary>
            /// Settings always fall back to the given default, and the overload without a default
            /// yields null.
            /// </summary>
            public string ReadAppSettings(string sKey, string sDefaultValue) { return sDefaultValue; }
            public string MapPath(string input) { return input; }
        }
    }
}
