/*
 * Each test builds the facade under test by type name, over a fake metadata manager and a fake
 * cache manager whose callbacks write into the lists below, and then asserts on those lists and on
 * the themes' own fields. _stored acts as the metadata store, and _saved and _deleted record the
 * calls in order. GetAll copies _stored on each call, so a change to the list shows in the next
 * read that reaches the store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Metadata;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Workportal.Themes;
using PrireNor.Web.Services.Rest.ThemeHandler.Facade;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// The work portal's themes: one published theme at a time (the published one found by its
    /// "published" tag, cached); a predefined theme that is replaced is deleted.
    /// </summary>
    public class ThemeHandlerTests
    {
        private readonly List<Theme> _stored = new List<Theme>();
        private readonly List<Theme> _saved = new List<Theme>();
        /// <summary>
        /// Delete is given the theme's id, so deletions are recorded by Guid, not by Theme.
        /// </summary>
        private readonly List<Guid> _deleted = new List<Guid>();
        private readonly Guid _workspace = Guid.NewGuid();

        private IThemeHandlerFacade Facade()
        {
            WebServices.EnsureSettings();
            // The published theme is held in the global cache, so it is removed before each facade
            // is built; otherwise a theme from an earlier test would be answered.
            PrireNor.Cache.CCacheManager.GlobalCache.Remove("THM", "CurrentTheme");
            var metadata = new Fake<IMetadataManager>()
                .On("Save", a => { _saved.Add((Theme)a[0]); return null; })
                .On("Delete", a => { _deleted.Add((Guid)a[0]); _stored.RemoveAll(t => t.Id == (Guid)a[0]); return null; });
            // This fake cache stores nothing: Get always runs the loader delegate it is given as
            // its third argument. Any caching the tests observe therefore happens outside this
            // fake.
            var cache = new Fake<ICacheManager>().On("Get", a => ((Delegate)a[2]).DynamicInvoke());
            // The workspace is read without relations, the themes with a full load.
            metadata.On("GetAll", a => a[0].Equals(LoadType.NoRelations) ? (object)new List<Prirenor.Metadata.Workspace.Workspace> { new Prirenor.Metadata.Workspace.Workspace { Id = _workspace } } : _stored.ToList());
            return WebServices.Create<IThemeHandlerFacade>("PrireNor.Web.Services.Rest.ThemeHandler.Facade.ThemeHandlerFacade", metadata.Object, cache.Object);
        }

        [Fact]
        public void Publishing_a_theme_unpublishes_the_published_one_and_deletes_a_predefined_one()
        {
            var predefined = new Theme { Id = Guid.NewGuid(), Name = "Default", Predefined = true, Published = true };
            var user = new Theme { Id = Guid.NewGuid(), Name = "Blue", DisplayName = "Blue", Published = true, ParentId = Guid.NewGuid() };
            var other = new Theme { Id = Guid.NewGuid(), Name = "Green" };
            _stored.AddRange(new[] { predefined, user, other });
            var facade = Facade();

            var theme = new Theme { Id = Guid.NewGuid(), Name = "Red" };
            facade.PublishTheme(theme);

            // Only the predefined theme is deleted; the user's published theme is kept and the
            // unpublished one is left untouched.
            Assert.Equal(new[] { predefined.Id.Value }, _deleted);
            // The save order is the previously published user theme first, unpublished, then the
            // new theme.
            Assert.Equal(new[] { user, theme }, _saved);
            Assert.False(user.Published);
            Assert.True(theme.Published);
            // A new theme goes under the workspace, named by its name, and is not deployed with it.
            Assert.Equal(_workspace, theme.ParentId);
            Assert.Equal("Red", theme.DisplayName);
            Assert.False(theme.DeployOnParent);
        }

        [Fact]
        public void The_published_theme_is_read_once_and_a_save_of_it_drops_the_cached_copy()
        {
            var blue = new Theme { Id = Guid.NewGuid(), Name = "Blue", Published = true, ParentId = Guid.NewGuid() };
            _stored.Add(blue);
            var facade = Facade();

            Assert.Same(blue, facade.GetPublishedTheme());
            _stored.Clear();
            // The store is empty now, so getting blue again proves the first read was cached.
            Assert.Same(blue, facade.GetPublishedTheme());

            facade.SaveTheme(blue);
            // After the save the cached copy is gone, and the empty store leaves no published
            // theme, so null is returned.
            Assert.Null(facade.GetPublishedTheme());
        }
    }
}
