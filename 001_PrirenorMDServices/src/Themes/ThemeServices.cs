/*
 * Stores themes as catalog metadata whose real content, including the id, the type and the
 * published flag, lives in each theme's JSON string. PublishTheme always runs UnpublishAll first,
 * and Save does so when the incoming theme is flagged published. UnpublishAll clears every
 * published flag and deletes any theme typed predefined. Lookups by id scan all themes and compare
 * the id inside the JSON, not the catalog Id. Transaction calls pass straight to the inherited
 * _metadataServices.
 */
using Prirenor.MD.BusinessEntities.Themes;
using Prirenor.MD.Catalog;
using System;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Persistence;

namespace Prirenor.MD.Services.Themes
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ThemeServices : ServiceBase<Theme>, IThemeServices
    {
        public ThemeServices(ICatalogServices catalogServices)
            : base(catalogServices)
        {
        }

        public void PublishTheme(string json)
        {
            // Runs before the lookup, so a predefined theme with this id has already been deleted
            // and then goes through the create branch below.
            this.UnpublishAll();

            JObject jTheme = JObject.Parse(json);
            string idPersonalizeTheme = jTheme["id"].ToString();

            //if theme exists
            Theme theme = this.GetThemeById(Guid.Parse(idPersonalizeTheme));
            if (theme != null)
            {
                //update theme - published flag
                JObject jOldTheme = JObject.Parse(theme.Json);
                // The flag is stored as the text "True" from true.ToString(); Boolean.Parse in
                // IsPublished and GetPublishedTheme accepts it, just as it accepts the "true"
                // written in the create branch.
                jOldTheme["published"] = true.ToString();
                theme.Json = jOldTheme.ToString();
                _metadataServices.Update<Theme>(theme);
            }
            else
            {
                // No stored theme has this JSON id, so a new theme is created whose Id and Name
                // come from the JSON's id and name tokens; the JSON must carry both.
                Theme new_theme = new Theme();
                new_theme.Id = Guid.Parse(jTheme["id"].ToString());
                new_theme.Name = jTheme["name"].ToString();
                jTheme["published"] = "true";
                new_theme.Json = jTheme.ToString();
                _metadataServices.Save<Theme>(new_theme);
            }
        }

        /// <summary>
        /// Unpublishing happens only when the incoming theme's own JSON says published is true, so
        /// saving an unpublished theme leaves the current published one alone.
        /// </summary>
        public void Save(Theme theme)
        {
            if (this.IsPublished(theme))
                this.UnpublishAll();

            _metadataServices.Save<Theme>(theme);
        }

        /// <summary>
        /// Each theme is reloaded in full. Predefined ones are deleted outright. Others whose
        /// published value parses to true are rewritten with "False" and saved. A published value
        /// that is not boolean text makes Boolean.Parse throw.
        /// </summary>
        private void UnpublishAll()
        {
            List<Theme> themes = this.GetAll();
            foreach (Theme item in themes)
            {
                Theme loadedTheme = _metadataServices.Load<Theme>(item.Id, Catalog.EMetadataItem.All);

                JObject jtheme = JObject.Parse(loadedTheme.Json);
                JToken type = jtheme.SelectToken("type");
                if (type != null && "predefined".Equals(type.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    _metadataServices.Delete<Theme>(item);
                }
                else
                {
                    JToken publishedObj = jtheme.SelectToken("published");
                    if (publishedObj != null)
                    {
                        bool published = Boolean.Parse(publishedObj.ToString());
                        if (published)
                        {
                            jtheme["published"] = false.ToString();
                            loadedTheme.Json = jtheme.ToString();
                            _metadataServices.Save<Theme>(loadedTheme);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A missing published token counts as unpublished.
        /// </summary>
        private bool IsPublished(Theme t)
        {
            JObject jtheme = JObject.Parse(t.Json);

            JToken publishedObj = jtheme.SelectToken("published");
            if (publishedObj != null)
            {
                if (Boolean.Parse(publishedObj.ToString()))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first theme, in GetAll order, whose published flag parses to true, or null
        /// when none does.
        /// </summary>
        public Theme GetPublishedTheme()
        {
            List<Theme> themes = this.GetAll();
            foreach (Theme item in themes)
            {
                Theme loadedTheme = _metadataServices.Load<Theme>(item.Id, Catalog.EMetadataItem.All);

                JObject jSetting = JObject.Parse(loadedTheme.Json);
                JToken publishedObj = jSetting.SelectToken("published");
                if (publishedObj != null)
                {
                    if (Boolean.Parse(publishedObj.ToString()))
                    {
                        return loadedTheme;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the stored theme whose JSON id equals theme.Id, then copies over only Json and
        /// Name before updating.
        /// </summary>
        public void UpdateTheme(Theme theme)
        {
            Theme metaTheme = this.GetThemeById(theme.Id);
            
            metaTheme.Json = theme.Json;
            metaTheme.Name = theme.Name;

            _metadataServices.Update<Theme>(metaTheme);
        }

        public void DeleteTheme(string idTheme)
        {
            Theme theme = this.GetThemeById(Guid.Parse(idTheme));
            _metadataServices.Delete<Theme>(theme);
        }

        #region ITransactionManager Members

        public void BeginTransaction()
        {
            _metadataServices.BeginTransaction();
        }

        public void Commit()
        {
            _metadataServices.Commit();
        }

        public void Rollback()
        {
            _metadataServices.Rollback();
        }

        public bool IsInTransaction
        {
            get { return _metadataServices.IsInTransaction; }
        }

        #endregion

        /// <summary>
        /// Loads each theme in turn and compares the id inside its JSON with idTheme, stopping at
        /// the first match. This costs one Load per theme scanned, and returns null when no theme
        /// matches.
        /// </summary>
        private Theme GetThemeById(Guid idTheme)
        {
            List<Theme> themes = GetAll();

            foreach (Theme item in themes)
            {
                Theme loadedTheme = _metadataServices.Load<Theme>(item.Id, Catalog.EMetadataItem.All);

                JObject jtheme = JObject.Parse(loadedTheme.Json);
                JToken themeId = jtheme.SelectToken("id");
                if (themeId != null)
                {
                    if (idTheme == Guid.Parse(themeId.ToString()))
                        return loadedTheme;
                }
            }

            return null;
        }

    }
}
