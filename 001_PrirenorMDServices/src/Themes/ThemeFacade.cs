/*
 * Forwards each theme operation, and each ITransactionManager call, to the single injected
 * IThemeServices. The only logic of its own is in GetAllThemes, which drops predefined themes from
 * the list it returns. The constructor is internal, so the facade cannot be built with new from
 * outside this assembly.
 */
using System;
using System.Collections.Generic;
using Prirenor.MD.BusinessEntities.Themes;
using Prirenor.MD.Persistence;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json.Linq;

namespace Prirenor.MD.Services.Themes
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public sealed class ThemeFacade : IThemeFacade, ITransactionManager
    {
        private IThemeServices _themes;

        /// <summary>
        /// Creates an instance of the theme facade
        /// </summary>
        /// <param name="themeServices">Theme services</param>
        internal ThemeFacade(IThemeServices themeServices)
        {
            _themes = themeServices;
        }

        public Theme GetPublishedTheme()
        {
            return _themes.GetPublishedTheme();
        }

        /// <summary>
        /// Each listed theme is reloaded by id so its full JSON can be read. A theme is kept only
        /// when that JSON has a type token whose text is not "predefined", compared
        /// case-insensitively; themes with no type token are left out too.
        /// </summary>
        public List<Theme> GetAllThemes()
        {
            List<Theme> themes = _themes.GetAll();
            List<Theme> userThemes = new List<Theme>();
            foreach (Theme theme in themes)
            {
                Theme loadedTheme = _themes.GetById(theme.Id);
                JObject jTheme = JObject.Parse(loadedTheme.Json);
                // The reloaded JSON is written onto the listed theme, and it is the listed object,
                // not the reloaded one, that ends up in the result.
                theme.Json = jTheme.ToString();

                JToken type = jTheme.SelectToken("type");
                if (type != null)
                {
                    string jsonThemeType = type.ToString();
                    if (!"predefined".Equals(jsonThemeType, StringComparison.InvariantCultureIgnoreCase))
                    {
                        userThemes.Add(theme);
                    }
                }
            }
            return userThemes;
        }

        public Theme GetThemeById(Guid idTheme)
        {
            return _themes.GetById(idTheme);
        }

        public void UpdateTheme(Theme theme)
        {
            _themes.UpdateTheme(theme);
        }

        public void PublishTheme(string json)
        {
            _themes.PublishTheme(json);
        }

        public void SaveTheme(Theme theme)
        {
            _themes.Save(theme);
        }

        public void DeleteTheme(string idTheme)
        {
            _themes.DeleteTheme(idTheme);
        }

        /// <summary>
        /// Transactions are delegated wholesale, so this facade reports and controls the same
        /// transaction state as the theme service.
        /// </summary>
        public void BeginTransaction()
        {
            _themes.BeginTransaction();
        }

        public void Commit()
        {
            _themes.Commit();
        }

        public void Rollback()
        {
            _themes.Rollback();
        }

        public bool IsInTransaction
        {
            get { return _themes.IsInTransaction; }
        }
    }
}
