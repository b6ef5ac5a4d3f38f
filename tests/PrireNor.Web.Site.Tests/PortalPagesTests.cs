/*
 * Each test sends requests through the page host shared by the "Pages" collection fixture. It then
 * asserts on what comes back: the status, the rendered body, the SQL statements recorded in order
 * with their parameters appended as "@name=value", the exception name, and the service calls. Row
 * answers, delegates and active processes are registered on the host before the request that needs
 * them. AssertControls checks that ids appear in the body. Form turns a rendered page into a
 * postback body by carrying its hidden fields along with the given fields.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace PrireNor.Web.Site.Tests
{
    /// <summary>
    /// Each page family requested through ASP.NET's pipeline: the page is compiled from its markup
    /// under web/, runs its life cycle with the signed-in user, renders the controls its code-behind declares
    /// and sends its first statements to the database (recorded, with no rows unless a test gives them).
    /// </summary>
    [Collection("Pages")]
    public class PortalPagesTests
    {
        /// <summary>
        /// The host is shared by the whole collection, so its recorded state is cleared in the
        /// constructor of every test.
        /// </summary>
        private readonly PageHost _site;

        public PortalPagesTests(PortalPages pages)
        {
            _site = pages.Host;
            _site.Reset();
        }

        [Fact]
        public void TheSignInPageShowsItsFormAndItsPostReachesTheAuthenticator()
        {
            var page = _site.Send("GET", "App/Inicio/Login.aspx");

            // Assert.True with page.ToString() as the message prints the whole answer when the
            // status is not 200, which Assert.Equal would not.
            Assert.True(page.Status == 200, page.ToString());
            AssertControls(page, "txtUsername", "txtPassword", "cbDomains", "btnLogin", "lnkForgotPassword", "rbAskAlways");
            Assert.Matches("<option[^>]*value=\"DOM\">DOM</option>", page.Body);

            // The hidden fields carried over by Form make ASP.NET treat this as a postback of the
            // same page. Naming btnLogin, even with an empty value, is what raises its click.
            var post = _site.Send("POST", "App/Inicio/Login.aspx", "", Form(page, "txtUsername=jane", "txtPassword=secret", "cbDomains=DOM", "btnLogin="));

            // The authenticator gets exactly one sign-in, with the domain, user and password
            // joined as "DOM\jane:secret".
            Assert.Equal(new[] { "DOM\\jane:secret" }, _site.SignIns);
            Assert.True(post.Status == 200, post.ToString());
            // The rejected sign-in stays on the page with status 200 and shows the
            // invalid-credential resource key in the error label.
            Assert.Matches("id=\"lblErrorMessage\"[^>]*>CAuthenticManager_InvalidCredential<", post.Body);
        }

        [Fact]
        public void TheHomePageCountsTheUsersWorkTheStatusBarLooksUpTheDelegateAndTheErrorPageRenders()
        {
            var home = _site.Send("GET", "App/Inicio/Inicio.aspx");

            Assert.True(home.Status == 200, home.ToString());
            // The home page sends exactly one statement. Its tail shows the five task types
            // counted, plus user 7, the signed-in user in every request here.
            Assert.EndsWith("WHERE TASK.idTaskType IN (@type0, @type1, @type2, @type3, @type4) AND CURRENTASSIGNEE.idUser = @idUser @type0=2 @type1=21 @type2=39 @type3=23 @type4=43 @idUser=7", home.Statements.Single());

            // This is registered before the status bar request, which then reads the user with id
            // 42.
            _site.Delegates(42);

            var bar = _site.Send("GET", "WorkPortal/WPStatusBar.aspx");

            Assert.Contains("SELECT WFUSER.* FROM WFUSER  WHERE WFUSER.idUser = @iUserId @iUserId=42", bar.Statements);

            // The third argument of Send is the query string.
            var error = _site.Send("GET", "ErrorMessage.aspx", "idError=1001");

            Assert.True(error.Status == 200, error.ToString());
            AssertControls(error, "lblTitle", "lblError");
        }

        [Fact]
        public void TheSmartFoldersTreeReadsTheUsersQueries()
        {
            var page = _site.Send("GET", "App/WorkPortal/WPSmartFolders.aspx");

            Assert.True(page.Status == 200, page.ToString());
            // Here the user id sits in the SQL text itself rather than in a parameter, and this
            // read is the page's first statement.
            Assert.Equal("SELECT * FROM BAWPQUERY WHERE idUser = 7", page.Statements.First());
            Assert.Contains("<DIV id=\"ContentTree\"", page.Body);
        }

        [Fact]
        public void TheSearchPageListsTheApplicationsInItsCategoryControl()
        {
            // The second argument names the columns, separated by spaces; the row given is
            // answered to any statement that contains the SQL fragment.
            _site.Answer("FROM APPLICATION ORDER BY", "idApplication guidApplication appDisplayName", new object[] { 3, "0b1a5a2e-6d4c-4f55-9d57-1c1c2b3a4d5e", "Claims" });

            var page = _site.Send("GET", "App/Search/Search.aspx");

            Assert.True(page.Status == 200, page.ToString());
            // The application's display name from that row must land in the first cell of the
            // SCAPP table.
            Assert.Matches("<table id=\"SCAPP\"[^>]*><tr><td>.*Claims", page.Body);
        }

        [Fact]
        public void TheQueryFormPageLoadsItsFormFromTheQueryDatabase()
        {
            var page = _site.Send("GET", "App/ListaDetalle/QueryForm.aspx", "idQueryForm=4");

            // The form's metadata is read from the data store; with no row the query form is not found.
            Assert.StartsWith("SELECT QUERYFORM.idQueryForm", page.Statements.First());
            Assert.EndsWith("FROM QUERYFORM INNER JOIN FORM ON QUERYFORM.idForm = FORM.idForm  INNER JOIN FORMCLASS ON FORM.idFormClass = FORMCLASS.idFormClass INNER JOIN ENTITY ON ENTITY.idEnt = FORMCLASS.idEnt  WHERE QUERYFORM.idQueryForm = ? @idQueryForm=4", page.Statements.First());
            // With no row answered, the request ends in this exception. page.Error holds its full
            // type name.
            Assert.True(page.Error == "PrireNor.WFES.Query.CWIQueryException", page.ToString());
        }

        [Fact]
        public void TheAttachmentsPageRendersItsFormTheLetterPageReadsItsAttributeAndThePhotoHandlerAnswers()
        {
            var docs = _site.Send("GET", "App/Upload/SendAttachedDocs.aspx", "idCase=12");

            Assert.True(docs.Status == 200, docs.ToString());
            AssertControls(docs, "fileUpload", "btnUpload", "txtTo", "txtSubject", "txtMessage", "btnSend", "hdnIdAttrib");
            // The form must post as multipart so the content of the file upload control is sent.
            Assert.Contains("enctype=\"multipart/form-data\" id=\"SaveAttachedDocs\"", docs.Body);

            var letter = _site.Send("GET", "App/Cartas/EditarCarta.aspx", "idCase=12&idAttrib=5&idWFClass=2");

            Assert.Contains("SELECT attribDisplayName FROM ATTRIB WHERE idAttrib = @idAttrib @idAttrib=5", letter.Statements);

            // The user photo handler: a user without a photo gets the default image.
            var photo = _site.Send("GET", "App/CurrentUserImage.ashx", "idUser=7");

            Assert.True(photo.Status == 200, photo.ToString());
            // A user without a photo gets the default image, so the body begins with the PNG
            // signature. The signature's first byte comes through in the text body as U+FFFD.
            Assert.StartsWith("\uFFFDPNG", photo.Body);
        }

        [Fact]
        public void TheUsersActivityPageReadsTheActivityPeriodsAndTheCasesMonitorItsCounts()
        {
            var page = _site.Send("GET", "App/Admin/UsersActivity.aspx");

            Assert.True(page.Status == 200, page.ToString());
            // Single means the period read is the page's only statement.
            Assert.StartsWith("SELECT EntryDate FROM BAUSERSACTIVITY WHERE EntryDate <= @dateend", page.Statements.Single());
            AssertControls(page, "btnView", "btnGetFile");

            // The cases monitor's detail counts the user's work items by due state in the process-analytics store.
            var detail = _site.Send("GET", "App/Admin/CasesMonitorDetail.aspx", "idUser=9");

            // The detail page's counts filter on user 9 and task type 12.
            Assert.Contains(detail.Statements, s => s.Contains("FROM VWBA_WFE_CURRENTASSIGNEE CURRENTASSIGNEE") && s.Contains("@userId=9 @idTaskType=12"));
        }

        [Fact]
        public void TheEventPageReadsTheTasksWorkItems()
        {
            var page = _site.Send("GET", "App/ListaDetalle/Event.aspx", "idTask=3");

            Assert.Contains(page.Statements, s => s.StartsWith("SELECT WORKITEM.idWorkItem"));
            Assert.Contains("CEvent.RenderEvent", page.Body);
        }

        [Fact]
        public void TheResourcesPageReleasesTheResourcesOnItsButton()
        {
            var page = _site.Send("GET", "App/Admin/AdminLocResources.aspx");

            Assert.True(page.Status == 200, page.ToString());
            AssertControls(page, "frmAdminLocRes", "BtnRestartRes");
            // Rendering the page alone must not release the resources; only the button's postback
            // below may.
            Assert.DoesNotContain("IResourceCatalog.ReleaseResources", _site.Calls);

            // Any value for BtnRestartRes names the button, which raises its click on the
            // postback.
            var post = _site.Send("POST", "App/Admin/AdminLocResources.aspx", "", Form(page, "BtnRestartRes=x"));

            Assert.True(post.Status == 200, post.ToString());
            Assert.Contains("IResourceCatalog.ReleaseResources", _site.Calls);
        }

        [Fact]
        public void ThePoliciesSelectorAsksForTheApplications()
        {
            _site.Answer("FROM VWBA_APPLICATION", "idApplication guidApplication appName appDisplayName appCreationDate idOrg idAllocPrinciple",
                new object[] { 3, "0b1a5a2e-6d4c-4f55-9d57-1c1c2b3a4d5e", "Claims", "Claims app", "2026-01-05", 1, 1 });

            var page = _site.Send("GET", "App/Admin/BusinessPolicies/BusinessPoliciesSelector.aspx");

            // The tree: the global vocabulary, then each application.
            Assert.True(page.Status == 200, page.ToString());
            // The selector sends exactly one statement: the application read answered above.
            Assert.Equal(new[] { "SELECT VWBA_APPLICATION.*  FROM VWBA_APPLICATION" }, page.Statements);
            // (?s) lets .* cross line breaks, so this checks only the order: the global vocabulary
            // entry, then the application's display name.
            Assert.Matches("(?s)BusinessPolicies_GlobalVocabulary<.*>\\s*Claims app<", page.Body);
        }

        [Fact]
        public void TheDimensionsPageListsTheActiveProcesses()
        {
            // Process 17 named "Claims" is registered before the page reads its process list.
            _site.ActiveProcesses(17, "Claims");

            var page = _site.Send("GET", "App/GraphicAnalysis/DimensionEdit.aspx");

            Assert.True(page.Status == 200, page.ToString());
            AssertControls(page, "ddlProcess", "btnNewDimension", "hidMsgConfirmDelete");
            // The value is the process and its entity as JSON.
            Assert.Contains("<option value=\"{&quot;IdWfClass&quot;:17,&quot;IdProcessEntity&quot;:10017}\">Claims</option>", page.Body);
        }

        [Fact]
        public void TheLegacyFormControllerLoadsTheCase()
        {
            var page = _site.Send("GET", "App/Render/RenderController.aspx", "idCase=12&idWorkitem=3&idForm=5");

            Assert.Contains("SELECT WFCASE.*  FROM VWBA_WFE_WFCASE WFCASE  WHERE WFCASE.idCase = @idCase @idCase=12", page.Statements);
            Assert.Contains("PrireNor.Render.Old.RenderController.ProcessRequest", page.Body);
        }

        [Fact]
        public void EveryViewCompilesFromItsMarkupOverTheClassItNames()
        {
            var web = Path.Combine(WorkPortalSite.FindWorkTree(), "web");
            // The pattern "*.as?x" also matches other extensions such as .ashx and .asmx, so only
            // .aspx and .ascx are kept.
            var views = Directory.GetFiles(web, "*.as?x", SearchOption.AllDirectories)
                .Where(f => f.EndsWith(".aspx") || f.EndsWith(".ascx")).ToList();
            // Requiring more than 70 views guards against the search finding nothing, which would
            // pass the empty check trivially. The list found is printed on failure.
            Assert.True(views.Count > 70, string.Join("\n", views));

            // Each view becomes "path: class / compiled", where the class comes from the Inherits
            // attribute, up to its comma. A view is kept as wrong unless the text ends with its
            // own class twice. For example, "~/App/Inicio/Login.aspx: A.Login / A.Login" passes,
            // because Split(' ')[1] is "A.Login".
            var wrong = views.Select(f => new
            {
                View = "~/" + f.Substring(web.Length + 1),
                Class = Regex.Match(File.ReadAllText(f), "Inherits=\"([\\w.]+),").Groups[1].Value,
            }).Select(v => v.View + ": " + v.Class + " / " + _site.Compile(v.View)).Where(v => !v.EndsWith(v.Split(' ')[1] + " / " + v.Split(' ')[1]));

            // On failure, the assert lists each view whose compiled type differs from the class it
            // names.
            Assert.Empty(wrong);
        }

        /// <summary>Each control is rendered with its id.</summary>
        private static void AssertControls(Answer page, params string[] ids)
        {
            // Each id is matched as an exact id attribute, so a control present only under another
            // id does not count.
            foreach (var id in ids)
                Assert.True(Regex.IsMatch(page.Body, "id=\"" + id + "\""), id + " not rendered:\n" + page);
        }

        /// <summary>A post back of <paramref name="page"/>: its hidden fields and the fields given.</summary>
        private static string Form(Answer page, params string[] fields)
        {
            // Only hidden inputs whose names start with "__", with attributes in the order type,
            // name, id, value, are carried. Their values are HTML-decoded from the markup and then
            // URL-encoded for the body.
            var hidden = Regex.Matches(page.Body, "<input type=\"hidden\" name=\"(__\\w+)\" id=\"\\w+\" value=\"([^\"]*)\"")
                .Cast<Match>().Select(m => m.Groups[1].Value + "=" + HttpUtility.UrlEncode(HttpUtility.HtmlDecode(m.Groups[2].Value)));
            // Each given field is split at its first "=", so "txtPassword=a=b" posts the value
            // "a=b", and "btnLogin=" posts an empty value.
            return string.Join("&", hidden.Concat(fields.Select(f => f.Split('=')[0] + "=" + HttpUtility.UrlEncode(f.Substring(f.IndexOf('=') + 1)))));
        }
    }
}
