/*
 * Reads and manages workportal themes. It can list all themes, return the published one, save,
 * publish or delete by Guid id, and supply file data. No member takes a credential.
 */
using PrireNor.Web.Services.Rest.ThemeHandler.Model;
using System;
using System.Collections.Generic;
using Prirenor.Metadata.Workportal.Themes;

namespace PrireNor.Web.Services.Rest.ThemeHandler.Facade
{
    public interface IThemeHandlerFacade
    {
        FileResponse GetFileData();

        Theme GetPublishedTheme();

        List<Theme> GetAllThemes();

        void SaveTheme(Theme theme);

        void PublishTheme(Theme theme);

        void DeleteTheme(Guid id);
    }
}
