/*
 * Manages workportal themes stored through the metadata manager and validates uploaded theme
 * images. The published theme is found by the tag filter published = 'true'. It is kept in the
 * global cache under region THM and key CurrentTheme. Saving or deleting a theme evicts that entry
 * when the theme is the current one, and the next read reloads it from the store. Publishing first
 * unpublishes existing published themes, so the new one becomes the match GetCurrentTheme returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Workspace;
using PrireNor.Web.Services.Rest.ThemeHandler.Model;
using Prirenor.Metadata.Workportal.Predefined;
using Prirenor.Metadata.Workportal.Themes;

namespace PrireNor.Web.Services.Rest.ThemeHandler.Facade
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class ThemeHandlerFacade : IThemeHandlerFacade
    {
        private readonly IMetadataManager _metadataManager;
        private readonly ICacheManager _cacheManager;

        /// <summary>
        /// Limit in bytes, inclusive: 1000000 passes and 1000001 is rejected.
        /// </summary>
        private const long MAX_FILE_SIZE = 1000000;
        private const string CACHEKEY = "CurrentTheme";
        private const string JSON_PUBLISHED = "published";

        public ThemeHandlerFacade(IMetadataManager metadataManager, ICacheManager cacheManager)
        {
            _metadataManager = metadataManager;
            _cacheManager = cacheManager;
        }

        public FileResponse GetFileData()
        {
            var fileData = "";
            var isValid = true;
            var messageCode = (int)PredefinedThemeResponses.FileUploadSuccess;
            // A request with no files returns an empty fileData with isValid true and the success
            // code.
            var context = HttpContext.Current.Request;

            if (context.Files.Count > 0)
            {
               // With several files, any rejected file sets isValid to false. fileData keeps the
               // last accepted file.
               foreach (string _ in context.Files)
                {
                    var file = context.Files[_];
                    if (file is not null)
                    {
                        var stream = file.InputStream;
                        var buffer = new byte[stream.Length];
                        stream.Read(buffer, 0, Convert.ToInt32(stream.Length));
                        var contentType = file.ContentType;

                        if (!IsValidFileSize(stream.Length))
                        {
                            isValid = false;
                            messageCode = (int)PredefinedThemeResponses.FileTooBig;
                        }
                        else if (!IsValidFileExtension(contentType))
                        {
                            isValid = false;
                            messageCode = (int)PredefinedThemeResponses.FileTypeNotValid;
                        }
                        else
                        {
                            var base64v = Convert.ToBase64String(buffer);
                            // The image comes back as a data URI, for example
                            // data:image/png;base64,iVBOR...
                            fileData = $"data:{contentType};base64,{base64v}";
                        }
                    }
                }
            }

            return new FileResponse
            {
                FileData = fileData,
                MessageCode = messageCode,
                IsValid = isValid
            };
        }

        public Theme GetPublishedTheme()
        {
            return GetCurrentTheme();
        }

        public List<Theme> GetAllThemes()
        {
            return _metadataManager.GetAll<Theme>().OrderBy(t => t.DisplayName).ToList();
        }

        public void SaveTheme(Theme theme)
        {
            if (!theme.ParentId.HasValue)
            {
                // Themes with no parent are attached to the current workspace.
                theme.ParentId = _metadataManager.GetWorkspaceId(_cacheManager);
            }

            theme.DisplayName = theme.DisplayName ?? theme.Name;
            theme.DeployOnParent = false;

            _metadataManager.Save(theme);
            var current = GetCurrentTheme();
            
            // Evicts the cache entry when the saved theme is the one cached, so later reads see
            // the saved values.
            if (current is not null && current.Id == theme.Id)
            {
                ClearPublishedThemeFromCache();
            }
        }

        public void PublishTheme(Theme theme)
        {
            // Unpublishing first ensures the earlier published themes are no longer tagged
            // published. Their save or delete evicts the cached theme before the new one is
            // marked.
            UnpublishCurrentTheme();

            theme.Published = true;
            SaveTheme(theme);
        }

        public void DeleteTheme(Guid id)
        {
            _metadataManager.Delete(id, false);
            var current = GetCurrentTheme();
            
            if (current is not null && current.Id == id)
            {
                ClearPublishedThemeFromCache();
            }
        }

        private void UnpublishCurrentTheme()
        {
            var currentTheme = GetCurrentTheme();
            var theList = GetAllPublishedThemes();

            foreach (var theme in theList)
            {
                if (theme is not null)
                {
                    // Published predefined themes are deleted rather than unpublished. Other
                    // published themes are saved with Published false.
                    if (theme.Predefined)
                    {
                        DeleteTheme(ToGuid(theme.Id));
                    }
                    else if (theme.Published)
                    {
                        theme.Published = false;
                        SaveTheme(theme);
                    }
                }
            }
        }

        private Guid ToGuid(Guid? guid)
        {
            // A missing id becomes Guid.Empty.
            return guid ?? Guid.Empty;
        }

        private bool IsValidFileSize(long fileSize)
        {
            return MAX_FILE_SIZE >= fileSize;
        }

        private bool IsValidFileExtension(string contentType)
        {
            return contentType == "image/jpg" || contentType == "image/jpeg" || contentType == "image/pjpeg" || contentType == "image/gif" || contentType == "image/x-png" || contentType == "image/png";
        }

        /// <summary>
        /// On a cache miss it queries the store and caches the first published match. If none is
        /// found it returns null and caches nothing, so the next call queries again.
        /// </summary>
        private Theme GetCurrentTheme()
        {
            // first, look on cache
            Theme theme = null;
            object result = PrireNor.Cache.CCacheManager.GlobalCache.GetData("THM", CACHEKEY);

            if (result == null)
            {
                var filter = $"{JSON_PUBLISHED} = 'true'";

                var data = _metadataManager.GetByTag<Theme>(filter);
                if (data.Count > 0)
                {
                    theme = data[0];
                    PrireNor.Cache.CCacheManager.GlobalCache.Add("THM", CACHEKEY, theme);
                }
            }
            else
            {
                theme = (Theme)result;
            }

            return theme;
        }

        private List<Theme> GetAllPublishedThemes()
        {
            var filter = $"{JSON_PUBLISHED} = 'true'";
            var data = _metadataManager.GetByTag<Theme>(filter);

            return data;
        }

        private void ClearPublishedThemeFromCache()
        {
            PrireNor.Cache.CCacheManager.GlobalCache.Remove("THM", CACHEKEY);
        }
    }
}
