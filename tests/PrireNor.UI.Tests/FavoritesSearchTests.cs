using System.Linq;
using System.Text;
using PrireNor.Defs;
using PrireNor.UI.WFBiz;
using Xunit;

namespace PrireNor.UI.Tests
{
    /// <summary>
    /// The favourites search of a combo (FavoritesSearch.aspx): the combo's entity table, key, display and order
    /// columns come with the request, are searched and handed on in the page's hidden fields for the next search.
    /// The combo's entity is EntityPortal's Country (id 2): table Country, key idCountry, countryName.
    /// </summary>
    [Collection("ServiceLocator")]
    public class FavoritesSearchTests : EntityPortal
    {
        /// <summary>The query values go back in the hidden fields as they came, a space or quote included.</summary>
        [Fact]
        public void TheHiddenFieldsKeepTheRequestValuesWhole()
        {
            Request("App/ListaDetalle/Forms/FavoritesSearch.aspx", "sField=Full Name&sValueField=idCountry&sOrderBy=Name \"A\"&sTable=Country");
            var page = new FavoritesPage(null);

            string html = page.Hidden();

            Assert.Contains("name=sField value=\"Full Name\">", html);
            Assert.Contains("name=sOrderBy value=\"Name &quot;A&quot;\">", html);
            Assert.Contains("name=sTable value=\"Country\">", html);
        }

        /// <summary>
        /// The entity's own table and columns are searched and the rows listed with their text shown as written;
        /// another table named with the entity's id is not read.
        /// </summary>
        [Theory]
        [InlineData("sTable=Country&sField=countryName&sValueField=idCountry&sOrderBy=countryName", true)]
        [InlineData("sTable=WFUSER&sField=fullName&sValueField=idUser", false)]
        [InlineData("sTable=Country&sField=countryName&sValueField=idCountry&sOrderBy=countryName DESC", false)]
        public void OnlyTheEntitysOwnTableAndColumnsAreSearched(string query, bool searched)
        {
            Request("App/ListaDetalle/Forms/FavoritesSearch.aspx", "Search=Tr&idEntity=2&" + query);
            var data = new Fake<IBLEntity>().On("GetFavoriteData", a => FakeDatabase.Table(a[2] + " " + a[1], new object[] { 7, "Trinidad & <b>Tobago</b>" }));
            var page = new FavoritesPage(data.Object);

            var failure = Record.Exception(() => page.Search());

            Assert.True(searched == (failure == null), failure?.ToString());
            Assert.Equal(searched, data.Calls.Contains("GetFavoriteData"));
            if (searched)
            {
                Assert.Equal(new object[] { "countryName", "idCountry", "Country", "Tr", "countryName" }, new[] { 1, 2, 3, 5, 7 }.Select(i => data.Arguments[0][i]));
                Assert.Contains("<option selected value=\"7\">Trinidad &amp; &lt;b&gt;Tobago&lt;/b&gt;</option>", page.Html.ToString());
            }
        }

        /// <summary>The page, its text kept, on the given data.</summary>
        private sealed class FavoritesPage : CPageFavoritesSearch
        {
            private readonly IBLEntity _data;
            public readonly StringBuilder Html = new StringBuilder();

            public FavoritesPage(IBLEntity data)
            {
                _data = data;
            }

            public override IBLEntity oBLEntity => _data;

            public override void RespWrite(string s) => Html.Append(s);

            public string Hidden()
            {
                GetParameters();
                RenderHiddenFields();
                return Html.ToString();
            }

            public void Search() => WriteHTML();
        }
    }
}
