using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace Prirenor.MD.Services.Rendering
{
    /// <summary>
    /// Strongly typed access to the rendering definition resources.
    /// </summary>
    [DebuggerNonUserCode]
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class MetadataRender
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal MetadataRender()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager manager = new ResourceManager("Prirenor.MD.Services.Rendering.MetadataRender", typeof(MetadataRender).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string association { get { return ResourceManager.GetString("association", resourceCulture); } }
        internal static string Boolean { get { return ResourceManager.GetString("Boolean", resourceCulture); } }
        internal static string booleandisabled { get { return ResourceManager.GetString("booleandisabled", resourceCulture); } }
        internal static string Button { get { return ResourceManager.GetString("Button", resourceCulture); } }
        internal static string CascadingCombo { get { return ResourceManager.GetString("CascadingCombo", resourceCulture); } }
        internal static string collectionnavigator { get { return ResourceManager.GetString("collectionnavigator", resourceCulture); } }
        internal static string columnboolean { get { return ResourceManager.GetString("columnboolean", resourceCulture); } }
        internal static string columnbutton { get { return ResourceManager.GetString("columnbutton", resourceCulture); } }
        internal static string columncombo { get { return ResourceManager.GetString("columncombo", resourceCulture); } }
        internal static string columndate { get { return ResourceManager.GetString("columndate", resourceCulture); } }
        internal static string columndocument { get { return ResourceManager.GetString("columndocument", resourceCulture); } }
        internal static string columnformlink { get { return ResourceManager.GetString("columnformlink", resourceCulture); } }
        internal static string columnhidden { get { return ResourceManager.GetString("columnhidden", resourceCulture); } }
        internal static string columnimage { get { return ResourceManager.GetString("columnimage", resourceCulture); } }
        internal static string columnlabel { get { return ResourceManager.GetString("columnlabel", resourceCulture); } }
        internal static string columnreadonlyvalue { get { return ResourceManager.GetString("columnreadonlyvalue", resourceCulture); } }
        internal static string columnletter { get { return ResourceManager.GetString("columnletter", resourceCulture); } }
        internal static string columnlink { get { return ResourceManager.GetString("columnlink", resourceCulture); } }
        internal static string columnlist { get { return ResourceManager.GetString("columnlist", resourceCulture); } }
        internal static string columnmoney { get { return ResourceManager.GetString("columnmoney", resourceCulture); } }
        internal static string columnnumber { get { return ResourceManager.GetString("columnnumber", resourceCulture); } }
        internal static string columnradio { get { return ResourceManager.GetString("columnradio", resourceCulture); } }
        internal static string columnresultboolean { get { return ResourceManager.GetString("columnresultboolean", resourceCulture); } }
        internal static string columnresultdate { get { return ResourceManager.GetString("columnresultdate", resourceCulture); } }
        internal static string columnresultmoney { get { return ResourceManager.GetString("columnresultmoney", resourceCulture); } }
        internal static string columnresultnumber { get { return ResourceManager.GetString("columnresultnumber", resourceCulture); } }
        internal static string columnresulttext { get { return ResourceManager.GetString("columnresulttext", resourceCulture); } }
        internal static string columnsearch { get { return ResourceManager.GetString("columnsearch", resourceCulture); } }
        internal static string columnsuggest { get { return ResourceManager.GetString("columnsuggest", resourceCulture); } }
        internal static string columntext { get { return ResourceManager.GetString("columntext", resourceCulture); } }
        internal static string columnupload { get { return ResourceManager.GetString("columnupload", resourceCulture); } }
        internal static string columnuploadecm { get { return ResourceManager.GetString("columnuploadecm", resourceCulture); } }
        internal static string Combo { get { return ResourceManager.GetString("Combo", resourceCulture); } }
        internal static string comboselected { get { return ResourceManager.GetString("comboselected", resourceCulture); } }
        internal static string contentpanel { get { return ResourceManager.GetString("contentpanel", resourceCulture); } }
        internal static string Date { get { return ResourceManager.GetString("Date", resourceCulture); } }
        internal static string document { get { return ResourceManager.GetString("document", resourceCulture); } }
        internal static string entitygrid { get { return ResourceManager.GetString("entitygrid", resourceCulture); } }
        internal static string fileprint { get { return ResourceManager.GetString("fileprint", resourceCulture); } }
        internal static string form { get { return ResourceManager.GetString("form", resourceCulture); } }
        internal static string formbutton { get { return ResourceManager.GetString("formbutton", resourceCulture); } }
        internal static string formlink { get { return ResourceManager.GetString("formlink", resourceCulture); } }
        internal static string full_layout { get { return ResourceManager.GetString("full_layout", resourceCulture); } }
        internal static string geolocation { get { return ResourceManager.GetString("geolocation", resourceCulture); } }
        internal static string getuser { get { return ResourceManager.GetString("getuser", resourceCulture); } }
        internal static string grid { get { return ResourceManager.GetString("grid", resourceCulture); } }
        internal static string Group { get { return ResourceManager.GetString("Group", resourceCulture); } }
        internal static string groupedgrid { get { return ResourceManager.GetString("groupedgrid", resourceCulture); } }
        internal static string hidden { get { return ResourceManager.GetString("hidden", resourceCulture); } }
        internal static string horizontal { get { return ResourceManager.GetString("horizontal", resourceCulture); } }
        internal static string image { get { return ResourceManager.GetString("image", resourceCulture); } }
        internal static string Label { get { return ResourceManager.GetString("Label", resourceCulture); } }
        internal static string layout30_70 { get { return ResourceManager.GetString("layout30_70", resourceCulture); } }
        internal static string layout33_33_33 { get { return ResourceManager.GetString("layout33_33_33", resourceCulture); } }
        internal static string layout50_50 { get { return ResourceManager.GetString("layout50_50", resourceCulture); } }
        internal static string layout70_30 { get { return ResourceManager.GetString("layout70_30", resourceCulture); } }
        internal static string Letter { get { return ResourceManager.GetString("Letter", resourceCulture); } }
        internal static string Link { get { return ResourceManager.GetString("Link", resourceCulture); } }
        internal static string List { get { return ResourceManager.GetString("List", resourceCulture); } }
        internal static string Money { get { return ResourceManager.GetString("Money", resourceCulture); } }
        internal static string nestedform { get { return ResourceManager.GetString("nestedform", resourceCulture); } }
        internal static string Number { get { return ResourceManager.GetString("Number", resourceCulture); } }
        internal static string offlineboolean { get { return ResourceManager.GetString("offlineboolean", resourceCulture); } }
        internal static string offlinecolumnboolean { get { return ResourceManager.GetString("offlinecolumnboolean", resourceCulture); } }
        internal static string offlinecolumncombo { get { return ResourceManager.GetString("offlinecolumncombo", resourceCulture); } }
        internal static string offlinecolumndate { get { return ResourceManager.GetString("offlinecolumndate", resourceCulture); } }
        internal static string offlinecolumnhidden { get { return ResourceManager.GetString("offlinecolumnhidden", resourceCulture); } }
        internal static string offlinecolumnimage { get { return ResourceManager.GetString("offlinecolumnimage", resourceCulture); } }
        internal static string offlinecolumnlist { get { return ResourceManager.GetString("offlinecolumnlist", resourceCulture); } }
        internal static string offlinecolumnmoney { get { return ResourceManager.GetString("offlinecolumnmoney", resourceCulture); } }
        internal static string offlinecolumnnumber { get { return ResourceManager.GetString("offlinecolumnnumber", resourceCulture); } }
        internal static string offlinecolumnradio { get { return ResourceManager.GetString("offlinecolumnradio", resourceCulture); } }
        internal static string offlinecolumnsuggest { get { return ResourceManager.GetString("offlinecolumnsuggest", resourceCulture); } }
        internal static string offlinecolumntext { get { return ResourceManager.GetString("offlinecolumntext", resourceCulture); } }
        internal static string offlinecolumnupload { get { return ResourceManager.GetString("offlinecolumnupload", resourceCulture); } }
        internal static string offlinecombo { get { return ResourceManager.GetString("offlinecombo", resourceCulture); } }
        internal static string offlinecontentpanel { get { return ResourceManager.GetString("offlinecontentpanel", resourceCulture); } }
        internal static string offlinedate { get { return ResourceManager.GetString("offlinedate", resourceCulture); } }
        internal static string offlineform { get { return ResourceManager.GetString("offlineform", resourceCulture); } }
        internal static string offlinegeolocation { get { return ResourceManager.GetString("offlinegeolocation", resourceCulture); } }
        internal static string offlinegrid { get { return ResourceManager.GetString("offlinegrid", resourceCulture); } }
        internal static string offlinegroup { get { return ResourceManager.GetString("offlinegroup", resourceCulture); } }
        internal static string offlinehidden { get { return ResourceManager.GetString("offlinehidden", resourceCulture); } }
        internal static string offlineimage { get { return ResourceManager.GetString("offlineimage", resourceCulture); } }
        internal static string offlinelabel { get { return ResourceManager.GetString("offlinelabel", resourceCulture); } }
        internal static string offlinelist { get { return ResourceManager.GetString("offlinelist", resourceCulture); } }
        internal static string offlinemoney { get { return ResourceManager.GetString("offlinemoney", resourceCulture); } }
        internal static string offlinenumber { get { return ResourceManager.GetString("offlinenumber", resourceCulture); } }
        internal static string offlineradio { get { return ResourceManager.GetString("offlineradio", resourceCulture); } }
        internal static string offlinesuggest { get { return ResourceManager.GetString("offlinesuggest", resourceCulture); } }
        internal static string offlinetab { get { return ResourceManager.GetString("offlinetab", resourceCulture); } }
        internal static string offlinetabitem { get { return ResourceManager.GetString("offlinetabitem", resourceCulture); } }
        internal static string offlinetext { get { return ResourceManager.GetString("offlinetext", resourceCulture); } }
        internal static string offlineupload { get { return ResourceManager.GetString("offlineupload", resourceCulture); } }
        internal static string panel { get { return ResourceManager.GetString("panel", resourceCulture); } }
        internal static string propertiesdef { get { return ResourceManager.GetString("propertiesdef", resourceCulture); } }
        internal static string queryboolean { get { return ResourceManager.GetString("queryboolean", resourceCulture); } }
        internal static string queryprocess { get { return ResourceManager.GetString("queryprocess", resourceCulture); } }
        internal static string querytaskentrydate { get { return ResourceManager.GetString("querytaskentrydate", resourceCulture); } }
        internal static string querytaskexpirydate { get { return ResourceManager.GetString("querytaskexpirydate", resourceCulture); } }
        internal static string querytaskstate { get { return ResourceManager.GetString("querytaskstate", resourceCulture); } }
        internal static string querytaskcurrenttask { get { return ResourceManager.GetString("querytaskcurrenttask", resourceCulture); } }
        internal static string querytaskprevioustask { get { return ResourceManager.GetString("querytaskprevioustask", resourceCulture); } }
        internal static string queryusercurrentuser { get { return ResourceManager.GetString("queryusercurrentuser", resourceCulture); } }
        internal static string queryuserfullname { get { return ResourceManager.GetString("queryuserfullname", resourceCulture); } }
        internal static string queryuserposition { get { return ResourceManager.GetString("queryuserposition", resourceCulture); } }
        internal static string queryuserprevioususer { get { return ResourceManager.GetString("queryuserprevioususer", resourceCulture); } }
        internal static string queryuserusername { get { return ResourceManager.GetString("queryuserusername", resourceCulture); } }
        internal static string querycreatorfullname { get { return ResourceManager.GetString("querycreatorfullname", resourceCulture); } }
        internal static string querycreatorposition { get { return ResourceManager.GetString("querycreatorposition", resourceCulture); } }
        internal static string querycreatorusername { get { return ResourceManager.GetString("querycreatorusername", resourceCulture); } }
        internal static string queryprevioususerfullname { get { return ResourceManager.GetString("queryprevioususerfullname", resourceCulture); } }
        internal static string queryprevioususerposition { get { return ResourceManager.GetString("queryprevioususerposition", resourceCulture); } }
        internal static string queryprevioususerusername { get { return ResourceManager.GetString("queryprevioususerusername", resourceCulture); } }
        internal static string querycasecreationdate { get { return ResourceManager.GetString("querycasecreationdate", resourceCulture); } }
        internal static string querycasecreator { get { return ResourceManager.GetString("querycasecreator", resourceCulture); } }
        internal static string querycaseid { get { return ResourceManager.GetString("querycaseid", resourceCulture); } }
        internal static string querycasenumber { get { return ResourceManager.GetString("querycasenumber", resourceCulture); } }
        internal static string querycasesolutiondate { get { return ResourceManager.GetString("querycasesolutiondate", resourceCulture); } }
        internal static string querycasestate { get { return ResourceManager.GetString("querycasestate", resourceCulture); } }
        internal static string querycascadingcombo { get { return ResourceManager.GetString("querycascadingcombo", resourceCulture); } }
        internal static string querycombo { get { return ResourceManager.GetString("querycombo", resourceCulture); } }
        internal static string querydate { get { return ResourceManager.GetString("querydate", resourceCulture); } }
        internal static string queryform { get { return ResourceManager.GetString("queryform", resourceCulture); } }
        internal static string queryhidden { get { return ResourceManager.GetString("queryhidden", resourceCulture); } }
        internal static string querylabel { get { return ResourceManager.GetString("querylabel", resourceCulture); } }
        internal static string querylist { get { return ResourceManager.GetString("querylist", resourceCulture); } }
        internal static string querymoney { get { return ResourceManager.GetString("querymoney", resourceCulture); } }
        internal static string querynestedform { get { return ResourceManager.GetString("querynestedform", resourceCulture); } }
        internal static string querynumber { get { return ResourceManager.GetString("querynumber", resourceCulture); } }
        internal static string queryradio { get { return ResourceManager.GetString("queryradio", resourceCulture); } }
        internal static string querysearch { get { return ResourceManager.GetString("querysearch", resourceCulture); } }
        internal static string querysuggest { get { return ResourceManager.GetString("querysuggest", resourceCulture); } }
        internal static string querytext { get { return ResourceManager.GetString("querytext", resourceCulture); } }
        internal static string queryapplication { get { return ResourceManager.GetString("queryapplication", resourceCulture); } }
        internal static string userimage { get { return ResourceManager.GetString("userimage", resourceCulture); } }
        internal static string Radio { get { return ResourceManager.GetString("Radio", resourceCulture); } }
        internal static string Search { get { return ResourceManager.GetString("Search", resourceCulture); } }
        internal static string searchboolean { get { return ResourceManager.GetString("searchboolean", resourceCulture); } }
        internal static string searchcombo { get { return ResourceManager.GetString("searchcombo", resourceCulture); } }
        internal static string searchdate { get { return ResourceManager.GetString("searchdate", resourceCulture); } }
        internal static string searchform { get { return ResourceManager.GetString("searchform", resourceCulture); } }
        internal static string searchlabel { get { return ResourceManager.GetString("searchlabel", resourceCulture); } }
        internal static string searchlist { get { return ResourceManager.GetString("searchlist", resourceCulture); } }
        internal static string searchmoney { get { return ResourceManager.GetString("searchmoney", resourceCulture); } }
        internal static string searchnumber { get { return ResourceManager.GetString("searchnumber", resourceCulture); } }
        internal static string searchsuggest { get { return ResourceManager.GetString("searchsuggest", resourceCulture); } }
        internal static string columnsearchlist { get { return ResourceManager.GetString("columnsearchlist", resourceCulture); } }
        internal static string searchtext { get { return ResourceManager.GetString("searchtext", resourceCulture); } }
        internal static string suggest { get { return ResourceManager.GetString("suggest", resourceCulture); } }
        internal static string tab { get { return ResourceManager.GetString("tab", resourceCulture); } }
        internal static string tabitem { get { return ResourceManager.GetString("tabitem", resourceCulture); } }
        internal static string Text { get { return ResourceManager.GetString("Text", resourceCulture); } }
        internal static string Upload { get { return ResourceManager.GetString("Upload", resourceCulture); } }
        internal static string uploadecm { get { return ResourceManager.GetString("uploadecm", resourceCulture); } }
        internal static string userboolean { get { return ResourceManager.GetString("userboolean", resourceCulture); } }
        internal static string usercombo { get { return ResourceManager.GetString("usercombo", resourceCulture); } }
        internal static string usertext { get { return ResourceManager.GetString("usertext", resourceCulture); } }
        internal static string userpassword { get { return ResourceManager.GetString("userpassword", resourceCulture); } }
        internal static string xpathnodes { get { return ResourceManager.GetString("xpathnodes", resourceCulture); } }
    }
}
