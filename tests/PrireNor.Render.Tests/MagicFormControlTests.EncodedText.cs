using System;
using System.Collections;
using System.Data;
using System.Linq;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.EntityManager;
using PrireNor.Organization;
using PrireNor.Render.Util;
using Prirenor.DA.Defs;
using Prirenor.UtilCommon.Scheduler.VOs;
using Prirenor.BusinessEntities.Forms;
using Prirenor.Metadata.BusinessRules.Rules;
using Xunit;
using static FakeDatabase;

namespace PrireNor.Render.Tests
{
    /// <summary>
    /// Stored and requested text (a caption, a key, an organization's name) written into the legacy forms'
    /// markup and scripts keeps its characters as text.
    /// </summary>
    public partial class MagicFormControlTests
    {
        /// <summary>The entity Country (id 1), its name (ctyName) the business key, read from the answered database.</summary>
        private static CEntity Country()
        {
            var db = FakeDatabase.Instance;
            db.Reset();
            db.Locate();
            var environment = new Fake<PrireNor.Defs.BAEnvironment.IBusinessEnvironmentService>()
                .On("GetCurrentEnvironment", a => new PrireNor.Defs.BAEnvironment.BusinessEnvironment(1, "Production", EnvironmentType.PRODUCTION, true)).Object;
            typeof(PrireNor.EntityManager.DA.CEntityDA).GetField("BusinessEnvironmentService", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, environment);
            PrireNor.EntityManager.DA.CEntityDA.ResetConnection();
            var injector = new Prirenor.DependencyInjector.SimpleInjectorImplementation();
            new EntityManagerServicesModule().Configure(injector);
            foreach (var service in new[] { typeof(PrireNor.EntityManager.MD.IAttributeTypeManager), typeof(IBusinessKeyServiceLocatorWrapper) })
                db.Services[service] = injector.Resolve(service);
            db.Services[typeof(IResourceCatalog)] = new Fake<IResourceCatalog>().On("GetResource", a => (string)a[0]).Object;
            db.Scalar = s => s.Sql.Contains("upper(entName)") ? (object)1 : null;
            var key = Row("idAttrib", -1, "attribName", "idCountry", "attribSrc", "idCountry", "idEnt", 1, "DATA_TYPE", "int", "IDENTITY_SEED", 1, "guidAttrib", Guid.NewGuid());
            var attribute = Row("idAttrib", 11, "attribName", "Name", "attribDisplayName", "Name", "attribSrc", "ctyName", "idEnt", 1, "attribType", (int)EAttributeType.NVarChar,
                "attribAttributeType", (int)EAttributeType.NVarChar, "CHARACTER_MAXIMUM_LENGTH", 50, "attribDisplayOrder", 1, "attribExclExtSrc", 0, "attribAutoExtSrc", 0, "automapped", false,
                "dplyAttrib", 1, "guidAttrib", Guid.NewGuid());
            var entity = Row("idEnt", 1, "entName", "Country", "entDisplayName", "Country", "entType", 1, "entSrc", "Country", "entEKSrc", "Country", "entSrcType", 1, "entReplicated", 0,
                "entSurrogateKey", "idCountry", "entDisplayAttrib", "Name", "guidEnt", Guid.NewGuid(), "entContentType", 0, "entAdministrable", 1, "entLogged", 0);
            db.Answer = s =>
                s.Sql.Contains("FROM ATTRIB") || s.Sql.Contains("VWBA_ATTRIB") ? Rows(s.Sql, key, attribute) :
                s.Sql.Contains("FROM ENTITYBIZKEY") ? Rows(s.Sql, Row("idEntityBizKey", 1, "idEnt", 1, "idAttrib", 11)) :
                s.Sql.Contains("FROM ENTITY") ? Rows(s.Sql, entity) :
                Rows(s.Sql);
            return CEntityManager.GetEntity(1);
        }

        // The caption the page is called with stays one script string where the form removes it from the
        // locations on submit (an entity with business keys, inserted on save).
        [Fact]
        public void TheCaptionIsAScriptStringOfTheSubmitScript()
        {
            var site = new PageSite();
            var form = new EntityForm(site) { oEntity = Country(), InsertRowOnRender = false, Caption = "Say \"hi\" <b>" };

            form.Verify();

            Assert.Contains("BARemoveLocationFromMain(\"Say \\\"hi\\\" \\u003cb\\u003e\");", site.Page.ToString());
        }

        // A radio list of a related entity with text keys: each key a quoted, encoded value, and the chosen one
        // a script string where the entity form keeps its original value.
        [Fact]
        public void TheTextKeysOfARadioListAreQuotedAndEncoded()
        {
            var site = new PageSite();
            Country();
            var form = new EntityForm(site);

            form.Radio("O'Brien & \"Co\"", "New York");

            string page = site.Page.ToString();
            Assert.Contains("id=\"UD_sCity_O&#39;Brien &amp; &quot;Co&quot;\" Value=\"O&#39;Brien &amp; &quot;Co&quot;\"", page);
            Assert.Contains("id=\"UD_sCity_New York\" Value=\"New York\"", page);
            Assert.Contains("cache.Add('UD_sCity', 'O\\u0027Brien ", form.OriginalValues);
        }

        // A user of several organizations picks one by its name, shown as text.
        [Fact]
        public void TheOrganizationsToStartAProcessInAreListedByTheirNamesAsText()
        {
            var site = new PageSite();
            _injector.RegisterInstance<IOrganizationManager>(new Fake<IOrganizationManager>().On("isMultiOrganization", a => true).Object);
            var credential = new PrireNor.Authentication.CCredential { alOrganizations = new ArrayList
            {
                new COrganizationVO(1, "Sales <North>", DateTime.Today, 0, 0, 0, "", Guid.NewGuid()),
                new COrganizationVO(2, "R&D", DateTime.Today, 0, 0, 0, "", Guid.NewGuid()),
            } };

            new Menu(site, credential).StartProcessCell();

            string page = site.Page.ToString();
            Assert.Contains("<option value=1>Sales &lt;North&gt;</option>", page);
            Assert.Contains("<option value=2>R&amp;D</option>", page);
        }

        // A stored value shown read only on an entity form (an instance being edited) stays text, a link one address.
        [Theory]
        [InlineData(RenderType.Text, "O'Brien <b>", "valign=\"bottom\">O&#39;Brien &lt;b&gt;")]
        [InlineData(RenderType.Link, "http://host/My Docs/R&D.pdf", "<a href=\"http://host/My Docs/R&amp;D.pdf\" target=\"_blank\">WatchDocument</a>")]
        public void AReadOnlyValueOfAnEntityFormIsWrittenAsText(RenderType type, string value, string shown)
        {
            var site = new PageSite();

            new EntityForm(site).ReadOnly(type, value);

            Assert.Contains(shown, site.Page.ToString());
        }

        // The join search dialog hands the picked key and its name back, and puts the searched attribute in the new
        // entity's address, as script text.
        [Fact]
        public void TheJoinSearchDialogWritesThePickAndTheSearchedAttributeAsScriptText()
        {
            var site = new PageSite();
            Country();
            var answer = FakeDatabase.Instance.Answer;
            FakeDatabase.Instance.Answer = s => s.Sql.Contains("FROM Country") ? Rows(s.Sql, Row("idCountry", 7, "ctyName", "C:\\Docs\\")) : answer(s);
            var dialog = new JoinSearchDialog(site);

            dialog.Select("Name", "7");
            dialog.Select("Name", "Say \"hi\"");
            dialog.Verify("O'Brien");

            string page = site.Page.ToString();
            Assert.Contains("BAWindowParam[0].text  = \"C:\\\\Docs\\\\\";", page);
            Assert.Contains("BAWindowParam[0].value = \"Say \\\"hi\\\"\";", page);
            Assert.Contains("&sSearchAttrib=O%27Brien&idForm=1&", page);
        }

        private sealed class JoinSearchDialog : CJSDialogMagicForm
        {
            public JoinSearchDialog(ISite site) : base(site) { m_idEnt = 1; }

            public void Select(string searchAttrib, string key)
            {
                sSearchAttrib = searchAttrib;
                ProcessSelectedInstance(key);
            }

            public void Verify(string searchAttrib)
            {
                sSearchAttrib = searchAttrib;
                m_IdAddForm = 1;
                VerifyForm();
            }
        }

        private sealed class EntityForm : CEntityMagicForm
        {
            public EntityForm(ISite site) : base(site) { }

            public string Caption { set { m_sCaption = value; } }

            public void Verify() => VerifyForm();

            public string OriginalValues => sbJSOriginalValuesToCache.ToString();

            /// <summary>A field of a stored instance drawn read only with the value given.</summary>
            public void ReadOnly(RenderType type, string value)
            {
                m_idSurrogateKey = 1;
                RenderField(new SPropertyForm { sName = "sName", sDisplayName = "Name", iType = (int)type, iEditable = SystemRule.FALSE_GUID }, (int)type, value, null, null, null, false, "");
            }

            /// <summary>A radio list of a related entity (Country's id) on a stored instance, its rows the keys given,
            /// each its own display text, the first one chosen.</summary>
            public void Radio(params string[] keys)
            {
                _keys = keys;
                m_idSurrogateKey = 1;
                PrireNor.Cache.CCacheManager.OperationCache.Add("SPE", "ScopeEnabled", false);
                dRadio(new SPropertyForm { sName = "sCity", sNamePrefix = "UD_", sDisplayName = "City", idEntRelated = 1, isEditable = true, isVisible = true,
                    iTypeDisplayField = (int)Prirenor.BusinessEntities.Forms.DisplayType.Value, oRenderEx = new Hashtable() }, "");
            }

            private string[] _keys;

            protected override object GetAttId(ref SPropertyForm sPF) => _keys[0];

            protected override DataTable GetComboDataTable(CEntity oEnt, object idDisplayAttrib, object idOrderAttrib, string sFilterValueCombo, object oValue, bool bSelectValuesFromFirst,
                ref string sDisplayColumn, SPropertyForm sPF, ref EDataType DisplayAttribType, ref EDataType AdditionalDisplayAttribType, bool bValueFromRenderDefault)
            {
                sDisplayColumn = "name";
                return Table("key name", _keys.Select(k => new object[] { k, k }).ToArray());
            }
        }

        private sealed class Menu : CCatMenu
        {
            public Menu(ISite site, PrireNor.Authentication.CCredential credential) : base(new DataView(new DataTable()), site, credential) { }

            public void StartProcessCell() => RenderCreateProcessCell();
        }
    }
}
