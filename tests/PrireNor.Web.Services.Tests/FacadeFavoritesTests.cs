/*
 * Calls the favourites facade's non-public GetCaseFavorites by reflection against the shared
 * FakeDatabase. The test checks how the statements are batched and bound, and which favourite
 * comes back from the one batch that answers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// The inbox marks the user's favourite cases by asking the tags table for the listed
    /// cases ten at a time, each case id and the user bound as parameters.
    /// </summary>
    [Collection("ServiceLocator")]
    public class FacadeFavoritesTests
    {
        [Fact]
        public void The_users_favourite_cases_of_a_list_are_asked_ten_cases_at_a_time()
        {
            // FakeDatabase is a single shared instance, so it is reset and located before use.
            var db = FakeDatabase.Instance;
            db.Reset();
            db.Locate();
            var favourite = Guid.NewGuid();
            // Only a statement that binds "12" returns a row.
            db.Answer = s => s.Parameters.ContainsValue("12") ? FakeDatabase.Table("idCase guidTaggedObject", new object[] { "12", favourite.ToString() }) : null;
            var facade = WebServices.Create<object>("PrireNor.Web.Services.Rest.FavoritesHandler.Facade.FavoritesHandlerFacade");
            var method = facade.GetType().GetMethod("GetCaseFavorites", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

            // Cases 1 to 23 are asked for user 7.
            var found = ((IEnumerable)method.Invoke(facade, new object[] { Enumerable.Range(1, 23), 7 })).Cast<object>().ToList();

            // 23 cases split into batches of 10, 10 and 3, each batch bound as @caseId0, @caseId1
            // and so on.
            Assert.Equal(new[] { 10, 10, 3 }, db.Statements.Select(s => s.Parameters.Keys.Count(k => k.StartsWith("@caseId"))));
            Assert.All(db.Statements, s => Assert.Equal("7", s.Parameters["@idUser"]));
            Assert.All(db.Statements, s => Assert.Contains("caseTag.tagValue in (@caseId0,", s.Sql));
            // The last batch holds cases 21, 22 and 23.
            Assert.Equal("21 22 23", string.Join(" ", db.Statements[2].Parameters.Where(p => p.Key.StartsWith("@caseId")).Select(p => p.Value)));
            // Only case 12 is a favourite, so exactly one entry comes back, carrying its case id
            // and the tag's guid.
            var info = Assert.Single(found);
            Assert.Equal(12, info.GetType().GetField("IdCase").GetValue(info));
            Assert.Equal(favourite, info.GetType().GetField("IdFavorite").GetValue(info));
        }
    }
}
